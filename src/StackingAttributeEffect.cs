/*
 * Builds a StackingAttributeBuff from the serialized settings and passes it to the target's
 * BuffController with the owner as source. A missing target, or a target without a BuffController,
 * is skipped.
 */
using UnityEngine;

public class StackingAttributeEffect : EffectBase
{
    [SerializeField] string buffId = "StackingDamage";
    [SerializeField] string attributeId = "dmg";
    [SerializeField] AttributeValue stackValue = new AttributeValue(0, 5);
    [SerializeField] int maxStack = 25;
    [SerializeField] float duration = -1f;
    [SerializeField] float stackLossDelay = -1f;
    [SerializeField] bool refreshTimer = true;
    [SerializeField] Sprite buffIcon;


    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target || !target.TryGetComponent(out BuffController buffController)) return;

        // A new buff is built on every call. If it is handed to an existing buff's Stack, its
        // ValueStack is the amount added.
        var buff = new StackingAttributeBuff
        {
            Id = buffId,
            AttributeKey = attributeId,
            Duration = duration,
            Sprite = buffIcon,
            MaxStacks = maxStack,
            ValueStack = stackValue,
            RefreshTimer = refreshTimer,
            StackLossDelay = stackLossDelay
        };

        buffController.ReceiveBuff(buff, owner);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
       return;
    }
}
