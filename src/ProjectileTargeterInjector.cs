using UnityEngine;

/// <summary>
/// Hands a projectile skill a fresh targeter for each projectile.
/// </summary>
public abstract class ProjectileTargeterInjector : MonoBehaviour
{
    public abstract ProjectileTargeter GetTargeter();
}
