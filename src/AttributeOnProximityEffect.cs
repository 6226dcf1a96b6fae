/*
 * Gives a timed attribute buff whose strength grows as target and owner get closer. Activate turns
 * their distance into a level from 0 to 1 and builds attributesBase plus attributesMax scaled by
 * that level. It applies the result to the owner or the target, or to everyone aoEEffect selects
 * around that entity. An existing buff with buffId is updated and refreshed rather than added
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttributeOnProximityEffect : EffectBase
{
    [SerializeField]
    private string buffId = "proximity_";
    [SerializeField]
    private float buffDuration = 0.5f;
    [SerializeField]
    private Sprite buffSprite;
    [SerializeField]
    private float minRange = 6f;
    /// <summary>
    /// maxRange is the distance at or below which the level is full, and minRange the distance at
    /// or beyond which it is zero.
    /// </summary>
    [SerializeField]
    private float maxRange = 2f;
    [SerializeField]
    private AoEEffect aoEEffect;

    [SerializeField]
    private bool affectOwner = true;

    [SerializeField]
    private string attributeKey = "ChangeMe!";
    [SerializeField]
    private AttributeValue attributesBase = new AttributeValue();
    [SerializeField]
    private AttributeValue attributesMax = new AttributeValue();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target || !owner)
        {
            return;
        }

        var targetDistance = Vector3.Distance(target.transform.position, owner.transform.position);

        // Linear falloff between the two ranges: with maxRange 2 and minRange 6, a distance of 4
        // gives 1 - (4 - 2) / (6 - 2) = 0.5.
        var attLevel = targetDistance <= maxRange ? 1 :
                          targetDistance >= minRange ? 0 :
                            1f - ((targetDistance - maxRange) / (minRange - maxRange));

        var attribute = new AttributeValue(attributesBase);
        attribute += attributesMax * attLevel;

        var mainPerson = affectOwner ? owner : target;

        List<EntityController> affectList = new List<EntityController>() { mainPerson };
        if (aoEEffect)
        {
            affectList = aoEEffect.GetTargets(mainPerson, owner, activator);
        }

        foreach (EntityController affectedTarget in affectList)
        {
            if (affectedTarget.TryGetComponent(out BuffController buffController))
            {
                // A buff already present under buffId takes the new value and a fresh duration
                // instead of gaining a second copy.
                if (buffController.TryGetBuff(buffId, out BuffBase buffBase))
                {
                    var genericBuff = buffBase as GenericAttributeBuff;
                    genericBuff.ChangeAttribute(attribute);
                    genericBuff.RefreshDuration();
                    continue;
                }

                GenericAttributeBuff newBuff = new GenericAttributeBuff
                {
                    Id = buffId,
                    AttributeKey = attributeKey,
                    AttributeValue = attribute,
                    Duration = buffDuration,
                    Sprite = buffSprite
                };
                buffController.ReceiveBuff(newBuff, owner);
            }
        }
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
