/*
 * Cycles through its listed effects, activating one per call in list order and wrapping back to
 * the first after comboAfter activations. Attribute loading is forwarded to every listed effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboEffect : EffectBase
{
    [SerializeField] private int comboAfter = 2;
    [SerializeField] private List<EffectBase> effects = new();
    int counter = 0;
    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        // counter runs from 0 to comboAfter - 1, so comboAfter must not exceed effects.Count. With
        // the default 2, calls alternate between effects[0] and effects[1].
        effects[counter].Activate(target, owner, activator);
        counter++;
        if (counter >= comboAfter)
        {
            counter = 0;
        }
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        foreach (var effect in effects)
        {
            effect.LoadAttributes(attributeController);
        }
    }
}
