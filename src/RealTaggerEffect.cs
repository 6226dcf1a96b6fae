/*
 * Adds the configured tag to the target entity. A missing target, or one that already carries the
 * tag, is left unchanged.
 */
using Wicked;
using UnityEngine;

public class RealTaggerEffect : EffectBase
{
    [SerializeField] string tagToAdd = "dum";

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target) return;
        if (target.IsOfTag(tagToAdd)) return;

        target.Tags.Add(tagToAdd);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        return;
    }
}
