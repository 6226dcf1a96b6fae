/*
 * Computes a mutation's stats from its parent attribute controller and keeps them in step with it.
 * Awake resolves the parent, taking it from the mutation selection controller when none is
 * assigned. It then either registers with the parent's tooltip operator or enters the party at
 * once. Start subscribes to the parent's attribute and level events and recalculates one frame
 * later. Each recalculation clears the mutation's attributes and rebuilds them from the level, the
 * inherited parent stats and any duel extras, then reapplies party items once in the party.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MutationAttributeOperator : MonoBehaviour, IEnterParty
{
    /// <summary>
    /// Each entry is added on top of the parent's value for the same key. The hp entry's value is
    /// overwritten on every recalculation.
    /// </summary>
    [SerializeField] private List<AttKeyValue> hereditaryAttributes = new List<AttKeyValue>() {
        new AttKeyValue(){Key = "hp" , Value = new AttributeValue(10)},
    };
    [SerializeField] private List<AttKeyValue> duelsExtraAttributes = new List<AttKeyValue>();
    [SerializeField] private AttributeController parentAttributeController;
    AttributeController attributeController;
    bool inParty = false;

    private void Awake()
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
        if (!parentAttributeController)
        {
            var mutationSelection = gameObject.GetComponentPlugged<MutationSelectionController>();
            parentAttributeController = mutationSelection.AttributeController;
        }
        // With a tooltip operator on the parent, this adds itself to that operator's
        // tooltipChildren and does not call EnterParty here.
        if (parentAttributeController && parentAttributeController.TryGetComponent<TooltipAttributeOperator>(out var tooltipOperator))
        {
            tooltipOperator.tooltipChildren.Add(this);
        }
        else
        {
            EnterParty(false);
        }
    }
    IEnumerator Start()
    {
        parentAttributeController.OnAttributeChange += OwnerAttributeChange;
        parentAttributeController.OnLevelChange += OwnerLevelChange;
        yield return null;
        //release party thread
        CalculateKrasisStats();
    }
    private void OnDestroy()
    {
        ItemManager.Instance.OnPartyAttributeChange -= OnPartyAttributeChange;
        parentAttributeController.OnAttributeChange -= OwnerAttributeChange;
        parentAttributeController.OnLevelChange -= OwnerLevelChange;
    }
    void OwnerAttributeChange(string attKey)
    {
        // Only changes to keys listed in hereditaryAttributes trigger a rebuild.
        var attKeyValue = hereditaryAttributes.Find(x => x.Key == attKey);
        if (attKeyValue == null)
            return;

        CalculateKrasisStats();
    }
    void OnPartyAttributeChange(string key, AttributeValue value, bool removing)
    {
        CalculateKrasisStats();
    }
    void OwnerLevelChange(int level)
    {
        CalculateKrasisStats();
    }

    public void EnterParty(bool isLoad = false)
    {
        // The flag is set before calculating, so this first rebuild already receives party items.
        inParty = true;
        CalculateKrasisStats();
        ItemManager.Instance.OnPartyAttributeChange += OnPartyAttributeChange;
    }
    public void CalculateKrasisStats()
    {
        // Clearing first keeps repeated rebuilds from stacking values.
        attributeController.ClearAllAttributes();
        var level = parentAttributeController.GetLevel();
        attributeController.SetLevel(level);

        // For example, at level 4 the mutation gets 11 ad and an hp bonus of 50 on top of the
        // parent's hp.
        attributeController.AddAttributeValue("ad", new AttributeValue(3 + level * 2));
        hereditaryAttributes.Find(x => x.Key == "hp").Value = new AttributeValue(10 + level * 10);
        foreach (var attKeyValue in hereditaryAttributes)//atk and hp coded here
        {
            AttributeValue parentStat = new AttributeValue(parentAttributeController.GetAttribute(attKeyValue.Key) + attKeyValue.Value);
            attributeController.AddAttributeValue(attKeyValue.Key, parentStat);
        }

        if (DuelProgressManager.IsGameModeDuel)
        {
            foreach (var attKeyValue in duelsExtraAttributes)
            {
                attributeController.AddAttributeValue(attKeyValue);
            }
        }
        if (inParty)
        {
            // Party items are applied after the base stats, so they sit on top of the freshly
            // rebuilt values.
            ItemManager.Instance.ReceivePartyItems(attributeController, 1);
        }
    }
}
