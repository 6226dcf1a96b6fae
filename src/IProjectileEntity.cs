using UnityEngine;

public interface IProjectileEntity
{
    Rigidbody2D RigidBody { get; set; }
    EntityController Entity { get; set; }

    /// <summary>
    /// Runs the projectile's effects on the target; with none, on no one.
    /// </summary>
    void TriggerEffects(EntityController target = null);
}
