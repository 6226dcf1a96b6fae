using UnityEngine;

/// <summary>
/// Hands a projectile skill a fresh move for each projectile.
/// </summary>
public abstract class ProjectileMoveInjector : MonoBehaviour
{
    public abstract ProjectileMove GetMove();
}
