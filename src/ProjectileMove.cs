/// <summary>
/// How a launched projectile travels.
/// </summary>
public abstract class ProjectileMove
{
    public abstract void Move(UnityEngine.Vector3 target, IProjectileEntity projectile);

    /// <summary>
    /// Runs on every fixed step.
    /// </summary>
    public abstract void MoveUpdate();
}
