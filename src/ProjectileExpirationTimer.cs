using UnityEngine;

/// <summary>
/// Ends a projectile's life after a set time.
/// </summary>
public class ProjectileExpirationTimer : MonoBehaviour
{
    public void SetUp(float duration)
    {
        Destroy(gameObject, duration);
    }
}
