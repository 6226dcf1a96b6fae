/*
 * Applies a GogglesBuff to the target's BuffController. The new buff holds a reference to this
 * component's effects list rather than a copy, so later changes to the list show up in every buff
 * it created.
 */
using System.Collections.Generic;
using UnityEngine;

public class GogglesBuffEffect : EffectBase
{
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target)
        {
            return;
        }

        var buffController = target.GetComponent<BuffController>();
        if (!buffController)
        {
            return;
        }

        buffController.ReceiveBuff(new GogglesBuff
        {
            Effects = effects
        }, owner);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
