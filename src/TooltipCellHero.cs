using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A tooltip cell that also lists stats, each after its icon: a hero's or pet's current values, or
/// an item's bonuses.
/// </summary>
public class TooltipCellHero : TooltipCell
{
    [SerializeField]
    private TMP_Text status;

    [SerializeField]
    private List<string> statKeys = new List<string> { "hp", "ad", "ap", "armor" };

    private readonly List<string> statusValues = new List<string>();

    /// <summary>
    /// The shown stats' values, rounded; stats at zero are left out.
    /// </summary>
    public void SetupStatusValues(AttributeController attributes)
    {
        statusValues.Clear();
        foreach (var key in statKeys)
        {
            var value = Mathf.Round(attributes.GetAttribute(key).Value);
            if (value != 0)
                statusValues.Add(TooltipManager.Instance.GetStatIcon(key) + value);
        }
    }

    /// <summary>
    /// The item's bonuses: "+10" for a flat part, "+15%" for a multiplier; none without an item.
    /// </summary>
    public void SetupStatusValues(ItemData item)
    {
        statusValues.Clear();
        if (!item)
            return;
        foreach (var effect in item.itemEffects)
        {
            var icon = TooltipManager.Instance.GetStatIcon(effect.Attribute.Key);
            if (effect.Attribute.Value.Flat != 0)
                statusValues.Add(icon + "+" + effect.Attribute.Value.Flat);
            if (effect.Attribute.Value.Mult != 0)
                statusValues.Add(icon + "+" + effect.Attribute.Value.Mult + "%");
        }
    }

    public void SetupStatusInTooltip()
    {
        status.text = string.Join(" ", statusValues);
        status.gameObject.SetActive(statusValues.Count > 0);
    }
}
