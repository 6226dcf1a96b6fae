/*
 * Forwards each activation to a list of child effects, but only while a charge counter is above
 * zero. The counter starts at capLimit in Awake and drops by one per allowed activation. When it
 * reaches zero, a coroutine restores it after cooldown seconds, or after one frame when cooldown
 * is negative.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivationsCapEffect : EffectBase
{
    [SerializeField]
    private int capLimit = 1;
    [SerializeField]
    private float cooldown = -1;
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    private int cap;

    private void Awake()
    {
        cap = capLimit;
    }

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        // Calls made with no charges left are dropped without running any child effect.
        if (cap <= 0)
        {
            return;
        }

        cap--;

        if (cap <= 0)
        {
            var monoRef = activator ? (MonoBehaviour)this : owner;

            if (monoRef)
            {
                monoRef.StartCoroutine(Reload());
            }
        }

        foreach (var effect in effects)
        {
            effect.Activate(target, owner, activator);
        }
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        foreach (var effect in effects)
        {
            effect.LoadAttributes(attributeController);
        }
    }

    private IEnumerator Reload()
    {
        if (cooldown >= 0)
        {
            yield return new WaitForSeconds(cooldown);
        }
        else
        {
            yield return null;
        }

        cap = capLimit;
    }
}
