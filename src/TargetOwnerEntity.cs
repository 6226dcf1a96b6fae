/*
 * Skill that applies its effects to this entity's owner. With no owner, the try fails. Otherwise
 * each effect loads this object's attributes and activates with the owner as target and this
 * entity as source, then OnSkillActivated fires. The cooldown is always reported as zero.
 */
using FM.Waypoints;
using System.Collections.Generic;
using UnityEngine;

public class TargetOwnerEntity : BaseSkill
{
    [SerializeField] private List<EffectBase> effects;

    AttributeController attributeController;
    EntityController entity;

    private void Awake()
    {
        entity = gameObject.GetComponentPlugged<EntityController>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }
    public override bool TrySkill(out float cooldown)
    {
        cooldown = 0;
        var owner = entity.GetOwner();
        if (!owner)
        {
            return false;
        }
        foreach (var effect in effects)
        {
            effect.LoadAttributes(attributeController);
            effect.Activate(owner, entity, gameObject);
        }
        OnSkillActivated?.Invoke();
        return true;
    }
}
