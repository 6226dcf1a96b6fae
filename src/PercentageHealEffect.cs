/*
 * Calls AddPercentage on the target's Health with the configured fraction and the owner in a
 * DamagePayload. A missing target or Health does nothing.
 */
using UnityEngine;

public class PercentageHealEffect : EffectBase
{
    [SerializeField] float percentage = 0.2f;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target) return;
        var health = target.GetComponent<Health>();
        if (!health) return;

        health.AddPercentage(new DamagePayload(percentage, owner));
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        return;
    }
}
