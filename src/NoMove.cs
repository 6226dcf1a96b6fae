/// <summary>
/// The projectile stays where it is.
/// </summary>
public class NoMove : ProjectileMove
{
    public override void Move(UnityEngine.Vector3 target, IProjectileEntity projectile)
    {
    }

    public override void MoveUpdate()
    {
    }
}
