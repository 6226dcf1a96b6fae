/*
 * A buff that watches damage payloads reported by its holder's Health and runs Effects once per
 * payload owner registered with GogglesController. Activate subscribes to that event, and
 * Deactivate removes the subscription using the health stored by Activate.
 */
using System.Collections.Generic;
using UnityEngine;

public class GogglesBuff : BuffBase
{
    private Health health;
    public List<EffectBase> Effects = new List<EffectBase>();
    private bool activeFlag;
    private List<EntityController> hasDamagedMeList = new List<EntityController>();

    public GogglesBuff()
    {
        Id = "GogglesBuff";
    }

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        health = buffController.GetComponent<Health>();
        health.OnBeforeCausingDamageTrigger += CauseDamage;

        return true;
    }

    private void CauseDamage(DamagePayload payload)
    {
        // activeFlag is set while Effects run, so damage they cause through the same event is not
        // handled again.
        if (activeFlag || !payload.Target || !payload.Owner)
        {
            return;
        }

        if (hasDamagedMeList.Contains(payload.Owner))
        {
            return;
        }

        // Each owner is recorded before the goggled check, so every owner is evaluated only on its
        // first payload.
        hasDamagedMeList.Add(payload.Owner);

        if (!GogglesController.Instance || !GogglesController.Instance.IsHeroGoggled(payload.Owner))
        {
            return;
        }

        activeFlag = true;

        if (payload.Owner.TryGetComponent(out AttributeController attController))
        {
            // Effects are loaded with the damage owner's attributes right before activation.
            Effects.ForEach(x => x.LoadAttributes(attController));
        }

        Effects.ForEach(x => x.Activate(payload.Target, payload.Owner));

        activeFlag = false;
    }

    public override void Deactivate()
    {
        health.OnBeforeCausingDamageTrigger -= CauseDamage;
    }

    public override void Stack(BuffBase newInstance)
    {
    }
}
