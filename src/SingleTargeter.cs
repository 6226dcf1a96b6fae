/*
 * The injector returns a new SingleTargeter on each call, so each targeter has its own used flag.
 * A targeter fires its projectile's effects at most once: on the first non-owner Normal entity
 * that passes the team filter, or without a target when the collision is null.
 */
using System;
using UnityEngine;

public class SingleTargeterInjector : ProjectileTargeterInjector
{
    [SerializeField] private TargetType targetType;

    public override ProjectileTargeter GetTargeter()
    {
        return new SingleTargeter
        {
            TargetType = targetType
        };
    }
}

public class SingleTargeter : ProjectileTargeter
{
    public TargetType TargetType;

    /// <summary>
    /// Once set, every later CheckHit returns false.
    /// </summary>
    private bool used = false;

    public override bool CheckHit(Collider2D collision, EntityController owner, IProjectileEntity projectile)
    {
        if (used)
            return false;

        // A null collision fires the effects with no target and still uses up the targeter.
        if (!collision)
        {
            projectile.TriggerEffects();
            used = true;
            return true;
        }

        var entityController = collision.GetComponent<EntityController>();
        // Skips the owner, objects without an EntityController, and entities whose Type is not
        // Normal.
        if (!entityController || entityController == owner || entityController.Type != EntityType.Normal)
            return false;

        bool isSingleTarget;

        switch (TargetType)
        {
            case TargetType.Enemy:
                isSingleTarget = entityController.Team != projectile.Entity.Team;
                break;
            case TargetType.Ally:
                isSingleTarget = entityController.Team == projectile.Entity.Team;
                break;
            // Any other TargetType accepts entities from either team.
            default:
                isSingleTarget = true;
                break;
        }

        if (!isSingleTarget)
            return false;

        projectile.TriggerEffects(entityController);
        used = true;
        return true;
    }
}
