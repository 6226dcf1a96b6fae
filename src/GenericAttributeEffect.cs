/*
 * Each activation builds a fresh GenericAttributeBuff from the serialized settings and passes it,
 * with the owner, to the target's BuffController.ReceiveBuff.
 */
using UnityEngine;

/// <summary>
/// Gives the target a GenericAttributeBuff of BonusValue on attributeKey; hitting again refreshes it
/// with the current BonusValue.
/// </summary>
public class GenericAttributeEffect : EffectBase
{
    /// <summary>
    /// The buff's Id. GenericAttributeBuff uses it to request its icon and to remove itself.
    /// </summary>
    [SerializeField] private string buffId = "ChangeMe!";
    [SerializeField] private string attributeKey = "ChangeMe!";
    [SerializeField] private float duration = -1f;
    [SerializeField] private Sprite buffSprite;
    public AttributeValue BonusValue = new AttributeValue();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        // Without a target, or with a target that has no BuffController, the effect does nothing.
        if (!target || !target.TryGetComponent(out BuffController buffController)) return;
        buffController.ReceiveBuff(new GenericAttributeBuff
        {
            Id = buffId,
            AttributeKey = attributeKey,
            AttributeValue = new AttributeValue(BonusValue),
            Duration = duration,
            Sprite = buffSprite
        }, owner);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
