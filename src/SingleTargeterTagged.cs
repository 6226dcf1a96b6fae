/*
 * Picks a single target like SingleTargeter but adds a tag filter, which can be inverted. With no
 * used flag, every qualifying hit fires the projectile's effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingleTargeterTagged : ProjectileTargeter
{
    protected readonly TargetType TargetType;
    private bool opposite;
    private List<string> tags = new();

    public SingleTargeterTagged(TargetType targetType, List<string> tags, bool opposite = false)
    {
        TargetType = targetType;
        this.tags = tags;
        this.opposite = opposite;
    }

    public override bool CheckHit(Collider2D collision, EntityController owner, IProjectileEntity projectile)
    {
        // A null collision fires the untargeted effects.
        if (!collision)
        {
            projectile.TriggerEffects();
            return true;
        }

        var entityController = collision.GetComponent<EntityController>();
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
            default:
                isSingleTarget = true;
                break;
        }

        if (!isSingleTarget)
            return false;


        int i;
        // Stops at the first matching tag, so i equals tags.Count only when no tag matched.
        for (i = 0; i < tags.Count; i++)
        {
            string tag = tags[i];
            if (entityController.IsOfTag(tag))
                break;
        }

        var valid = tags.Count != i;
        // If opposite is false, at least one tag must match; if true, none may match. For example,
        // with tags "a" and "b" and an entity tagged "b", valid is true, so it passes only when
        // opposite is false. An empty list passes only when opposite is true.
        if (valid == opposite)
            return false;

        projectile.TriggerEffects(entityController);
        return true;
    }
}
