/*
 * Applies every listed effect to each unit found within a radius of the target, picking the side
 * from the target type and the owner's team. Attribute loading is passed down to the same effects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs its effects on every unit of the chosen side around the target.
/// </summary>
public class AoEEffect : EffectBase
{
    [SerializeField] private float radius = 2f;
    [SerializeField] private TargetType targetType;
    [SerializeField] private List<EffectBase> effects = new List<EffectBase>();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        // A missing or destroyed target stops here, since GetTargets reads the position of the
        // target it is given.
        if (!target) return;
        foreach (var unit in GetTargets(target, owner, activator))
            effects.ForEach(x => x.Activate(unit, owner, activator));
    }

    public List<EntityController> GetTargets(EntityController center, EntityController owner, GameObject activator)
    {
        // -1 is passed in place of a team when the type is All or there is no owner; otherwise the
        // owner's team is passed, with the ally flag set for Ally.
        var team = targetType == TargetType.All || !owner ? -1 : owner.Team;
        TargetSelectionHelper.GetAllUnitsInRadius(center.transform.position, radius, out var targets, team, targetType == TargetType.Ally);
        return targets;
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        effects.ForEach(x => x.LoadAttributes(attributeController));
    }
}
