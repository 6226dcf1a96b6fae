/*
 * Deals damage that is larger the closer the target is to the owner. A fixed part scaled by the
 * owner's ap is always dealt. An extra part is multiplied by a linear falloff between
 * maxDamageDistance and minDamageDistance, and the dmg attribute is added on top. Both attributes
 * come from LoadAttributes, which has to run before Activate.
 */
using UnityEngine;

public class DamageDistanceEffect : EffectBase
{
    [SerializeField]
    private float damageBase = 10;
    [SerializeField]
    private float scaleBase = 50;
    [SerializeField]
    private float damageExtra = 30;
    [SerializeField]
    private float scaleExtra = 150;
    [SerializeField]
    private float maxDamageDistance = 2f;
    [SerializeField]
    private float minDamageDistance = 6.5f;

    private AttributeValue damageModifier;
    private AttributeValue adModifier;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target || !owner)
        {
            return;
        }

        var targetDistance = Vector3.Distance(target.transform.position, owner.transform.position);

        var falloff = 1f;
        if (targetDistance <= maxDamageDistance)
        {
            falloff = 1f;
        }
        else if (targetDistance >= minDamageDistance)
        {
            falloff = 0;
        }
        else
        {
            falloff = 1f - ((targetDistance - maxDamageDistance) / (minDamageDistance - maxDamageDistance));
        }

        // Example with ap 100 at distance 4.25 (falloff 0.5): 10 + 100 × 50 / 100 = 60, plus 0.5 ×
        // (30 + 150) = 90, giving 150 before dmg.
        var damage = damageBase + (adModifier.Value * scaleBase / 100);
        damage += falloff * (damageExtra + (adModifier.Value * scaleExtra / 100));
        damage += damageModifier;

        target.GetComponent<Health>()?.TakeDamage(new DamagePayload(damage, owner));
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        adModifier = attributeController.GetAttribute("ap");
        damageModifier = attributeController.GetAttribute("dmg");
    }
}
