/*
 * Moves a projectile in a straight line at a fixed speed. Move aims it once at the target and,
 * when it has a rigidbody, hands the motion to physics through its velocity; otherwise MoveUpdate
 * steps its position along the stored direction.
 */
using UnityEngine;

/// <summary>
/// Flies straight toward the launch point at a fixed speed, and on past it.
/// </summary>
public class StraightMove : ProjectileMove
{
    private readonly float speed;
    private IProjectileEntity projectile;
    private Vector2 direction;

    public StraightMove(float speed)
    {
        this.speed = speed;
    }

    public override void Move(Vector3 target, IProjectileEntity projectile)
    {
        this.projectile = projectile;
        var transform = projectile.Entity.transform;
        // A target at the projectile's own position gives a zero direction, so it keeps its facing
        // and stands still.
        direction = ((Vector2)(target - transform.position)).normalized;
        if (direction != Vector2.zero) transform.right = direction;
        if (projectile.RigidBody) projectile.RigidBody.velocity = direction * speed;
    }

    public override void MoveUpdate()
    {
        if (projectile == null || projectile.RigidBody) return;
        // Each call moves speed times fixedDeltaTime, so the speed holds only when this runs once
        // per physics step.
        projectile.Entity.transform.position += (Vector3)(direction * speed * Time.fixedDeltaTime);
    }
}
