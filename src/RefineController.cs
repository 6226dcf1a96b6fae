/*
 * Raises or lowers an item's effect values by fixed per-level amounts and tracks its refine level.
 * Each item effect is matched to the first upgradeValues entry with the same Group and
 * Attribute.Key and gains or loses that entry's value; effects without a match are left alone. The
 * level lives in itemData.Refine and is mirrored into the refine attribute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefineController : MonoBehaviour
{
    public List<ItemAux> upgradeValues = new List<ItemAux>();

    private ItemData itemData;
    private AttributeController attributeController;

    private void Awake()
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
        itemData = gameObject.GetComponentPlugged<ItemData>();
    }

    public ItemData RefineAndReequip(EntityController hero, bool reverse = false)
    {
        // The value change happens between EquipItem(hero, true) and EquipItem(hero, false), and
        // runs with isLoad true, so the refine level itself is not changed here.
        itemData.EquipItem(hero, true);

        RefineItem(true, reverse);

        itemData.EquipItem(hero, false);

        return itemData;
    }

    public int RefineRemaining()
    {
        return itemData.GetTotalMaxLevel() - itemData.Refine;
    }

    public ItemData RefineItem(bool isLoad = false, bool reverse = false)
    {
        foreach (var effect in itemData.itemEffects)
        {
            var upgradeValue = upgradeValues.Find(x => x.Group == effect.Group && x.Attribute.Key == effect.Attribute.Key);

            if (upgradeValue == null)
            {
                continue;
            }

            if (reverse)
            {
                // Example: an effect value of 10 with an upgrade of 2 becomes 12, or 8 when
                // reversed.
                effect.Attribute.Value -= upgradeValue.Attribute.Value;
            }
            else
            {
                effect.Attribute.Value += upgradeValue.Attribute.Value;
            }
        }

        if (!isLoad)
        {
            IncreaseRefineLevelOnly(reverse);
        }

        return itemData;
    }

    public List<ItemAux> GetNextTierBonus()
    {
        // itemData is fetched here when still unset, so this works even before Awake has run.
        if (!itemData)
        {
            itemData = gameObject.GetComponentPlugged<ItemData>();
        }
        List<ItemAux> returnList = new List<ItemAux>();

        foreach (var effect in itemData.itemEffects)
        {
            var upgradeValue = upgradeValues.Find(x => x.Group == effect.Group && x.Attribute.Key == effect.Attribute.Key);

            if (upgradeValue == null)
            {
                continue;
            }

            returnList.Add(upgradeValue);
        }

        return returnList;
    }

    public void IncreaseRefineLevelOnly(bool reverse = false)
    {
        if (reverse)
        {
            itemData.Refine--;
        }
        else
        {
            itemData.Refine++;
        }

        attributeController.SetAttribute("refine", new AttributeValue(itemData.Refine, 0));
    }
}
