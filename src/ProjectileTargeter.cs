using UnityEngine;

/// <summary>
/// Decides whether what a projectile touched is a hit, and runs its effects when it is. A null
/// collision is the projectile ending its flight without touching anything.
/// </summary>
public abstract class ProjectileTargeter
{
    public abstract bool CheckHit(Collider2D collision, EntityController owner, IProjectileEntity projectile);
}
