/*
 * Runs whatever effects the OnHitController next to the attribute controller holds. LoadAttributes
 * replaces its own list with that controller's live list and, if the controller has an owner
 * controller, remembers that owner's entity. Activate then passes that entity as owner in place of
 * the given one and skips null entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnHitPointEffect : EffectBase
{
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    private EntityController realOwner;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        effects.ForEach(x =>
        {
            if (x == null)
            {
                return;
            }

            x.Activate(target, realOwner ?? owner, activator);
        });
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        var onHitController = attributeController.GetComponent<OnHitController>();

        if (onHitController.ownerOnHitController)
        {
            realOwner = onHitController.ownerOnHitController.GetComponent<EntityController>();
        }

        effects = onHitController.GetEffects();

        foreach (var effect in effects)
        {
            if (effect == null)
            {
                continue;
            }

            effect.LoadAttributes(attributeController);
        }
    }
}
