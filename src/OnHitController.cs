/*
 * Holds the list of on-hit effects for an entity. In Awake it appends the current effects of
 * ownerOnHitController, so that field has to be set before Awake for the copy to happen.
 * GetEffects returns the live list.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnHitController : MonoBehaviour
{
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    public OnHitController ownerOnHitController;

    private void Awake()
    {
        if (ownerOnHitController)
        {
            effects.AddRange(ownerOnHitController.effects);
        }
    }

    public void CopyEffects(OnHitController owner, bool setOwner = false)
    {
        if (setOwner)
        {
            ownerOnHitController = owner;
        }
    }

    public void AddEffect(EffectBase effectBase)
    {
        effects.Add(effectBase);
    }

    public List<EffectBase> GetEffects()
    {
        return effects;
    }
}
