/*
 * Defines one item from a text description: metadata such as name, cost, rarity and flags, plus a
 * list of attribute effects, each aimed at one hero or at the party and optionally limited to
 * heroes with given tags. LoadItem resets the fields and hands DataText to LoadData, which routes
 * key:value lines to SetParm and turns the remaining lines into effects through SetAttribute.
 * EquipItem adds or removes these effects on the hero's AttributeController or in the ItemManager
 * party registry, while the duel variants apply solo effects and return the party ones. The refine
 * level is read from an attribute at Start and replayed into the RefineController.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ItemData : MonoBehaviour
{
    public string 
        Name, 
        ID;
    public int 
        Index, 
        Cost = 3, 
        PriorityInCompendium = 1000;
    public bool 
        DuelBanned, 
        DuelOnly;
    public TextAsset 
        DataText;
    public Sprite 
        Sprite;

    public string 
        Rarity;
    public bool 
        IsConsumable, 
        IsBasicConsumable,
        IsDecoration, 
        IsBasic;
    public int 
        Variant;
    public bool 
        Locked, 
        Removed,
        HideInCompendium;
    public GameObject Skill;
    public ItemData DuelOverride;

    public bool HasDuelOverride => DuelOverride != null && DuelOverride != this;
    /// <summary>
    /// In duel mode with an override, the override first takes this item's ID, so callers see the
    /// same ID whichever object they get back.
    /// </summary>
    public ItemData GetDuelSafeRef()
    {
        if(DuelProgressManager.IsGameModeDuel && HasDuelOverride)
        {
            DuelOverride.ID = ID;
            return DuelOverride;
        }
        else
        {
            return this;
        }
    }

    public int Refine;

    AttributeController attributeController;
    RefineController refineController;

    [TextArea(2,5)] public string FlavorText;
    [TextArea(5,20)] public string DescriptionText;

    public List<ItemAux> itemEffects = new List<ItemAux>();

    private void Awake() 
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
        refineController = gameObject.GetComponentPlugged<RefineController>();

        if(HasDuelOverride)
        {
            DuelOverride.ID = ID;
        }
    }

    private void Start()
    {
        // Without either controller, the inspector value of Refine is kept and nothing is
        // replayed.
        if (!attributeController || !refineController) return;
        Refine = (int)attributeController.GetAttribute("refine").Value;
        // The stored refine level is replayed at startup. Each step calls RefineItem once, as a
        // load, so the level itself is not raised again.
        for(int i = 0; i < Refine; i++)
        {
            refineController.RefineItem(true);
        }
    }

    public int GetTotalMaxLevel()
    {
        // The cap rises by two per loop: loop 0 gives 2 and loop 1 gives 4.
        return 2 + MapGlobalInfo.currentLoop * 2;
    }

    public bool IsMaxLevel()
    {
        return Refine >= GetTotalMaxLevel();
    }

    /// <summary>
    /// Lines are tried in order as flag or description lines, then as key:value metadata, then as
    /// effect lines of the form [on-tag1-tag2:] [party] key value.
    /// </summary>
    public void LoadData(string dataText)
    {
        var lines = dataText.Split('\n');

        for(int i = 0; i < lines.Length; i++)
        {
            if(lines[i].StartsWith("description:"))
            {
                // "description:" is 12 characters, so Substring(12) keeps the text after it; after
                // the newline replacement the last two characters are cut, so that text must be at
                // least two characters long.
                var desc = lines[i].Substring(12);
                desc = desc.Replace("\\n", "\n");
                desc = desc.Substring(0,desc.Length - 2);
                SetParm("description",  desc);
                // does not work with other commands
                continue;
            }
            if(lines[i].StartsWith("consumable"))
            {
                SetParm("consumable", "");
                // does not work with other commands
                continue;
            }

            if(lines[i].StartsWith("decoration"))
            {
                SetParm("decoration", "");
                // does not work with other commands
                continue;
            }

            if(lines[i].StartsWith("basic"))
            {
                SetParm("basic", "");
                // does not work with other commands
                continue;
            }
            
            var arguments = lines[i].Split(':');
            ItemAux item = new ItemAux();
            int argumentCursor = 0;
            // A line with a colon is metadata unless it starts with on- or its text before the
            // first colon is party: "cost:5" sets Cost to 5, and only the part between the first
            // and second colon is passed on as the value.
            if(arguments[argumentCursor] != "party")
            {
                if(arguments.Length > 1 && !arguments[argumentCursor].StartsWith("on-"))
                {
                    SetParm(arguments[0], arguments[1]);
                    continue;
                }

                // Effect lines are split on spaces: "on-knight-rogue: attack 10%" yields the
                // restrictions knight and rogue and moves the cursor past the first word, then
                // attack becomes the key and 10% the value.
                arguments = lines[i].Split(' ');

                if(arguments[argumentCursor].StartsWith("on-"))
                {
                    arguments[argumentCursor] = arguments[argumentCursor].Substring(3);
                    arguments[argumentCursor] = arguments[argumentCursor].Replace(":", "");
                    item.Restrictions.AddRange(arguments[argumentCursor].Split('-'));
                    argumentCursor += 1;
                }
            }

            // A party word at the cursor marks a party-wide effect and moves the cursor on, so
            // "party attack 5" gives a party effect with key attack and flat 5.
            if(arguments[argumentCursor] == "party")
            {
                arguments = lines[i].Split(' ');
                item.Group = ItemGroupType.Party;

                argumentCursor += 1;
            }
            else
            {
                item.Group = ItemGroupType.Solo;
            }
            
            // A key and a value must follow the cursor; lines with fewer words, blank lines
            // included, add no effect.
            if(arguments.Length - argumentCursor >= 2)
            {
                item.Attribute = new AttributeKeyValue() 
                { 
                    Key = arguments[argumentCursor],
                    Value = SetAttribute(arguments[argumentCursor + 1])
                };

                itemEffects.Add(item);
            }
        }
    }

    public string GetRarity()
    {
        return Rarity;
    }

    /// <summary>
    /// A % sign puts the number in Mult and otherwise in Flat, so "15%" gives Mult 15 and "3" gives
    /// Flat 3; invariant culture makes the dot the decimal separator.
    /// </summary>
    AttributeValue SetAttribute(string value)
    {
        AttributeValue returnValue = new AttributeValue(0, 0);

        if(value.Contains("%"))
        {
            var replaced = value.Replace("%", "");
            var result = float.Parse(replaced, CultureInfo.InvariantCulture);
            returnValue.Mult = result;
        }
        else
        {
            var result = float.Parse(value, CultureInfo.InvariantCulture);
            returnValue.Flat = result;
        }

        return returnValue;
    }
    
    /// <summary>
    /// Unequipping subtracts the same values that equipping added, but the restrictions are checked
    /// against the hero's tags at the time of each call, so a tag change in between changes which
    /// effects are removed.
    /// </summary>
    public void EquipItem(EntityController hero, bool unequip = false)
    {
        foreach(var item in itemEffects)
        {
            if(!ValidateRestrictions(item, hero.Tags)) continue;

            if(item.Group == ItemGroupType.Solo)            
            {
                var attController = hero.GetComponent<AttributeController>();

                if(unequip)
                    attController.RemoveAttributeValue(item.Attribute.Key, item.Attribute.Value);
                else
                    attController.AddAttributeValue(item.Attribute.Key, item.Attribute.Value);
            }
            else
            {
                if(unequip)
                    ItemManager.Instance.RemovePartyAttributeItem(item.Attribute.Key, item.Attribute.Value);
                else
                    ItemManager.Instance.RegisterPartyAttributeItem(item.Attribute.Key, item.Attribute.Value);
            }
        }

        // A consumable item's object is destroyed once its effects have been applied or removed.
        if (IsConsumable) Destroy(gameObject);
    }

    /// <summary>
    /// Solo effects go straight onto the hero, while party effects are returned to the caller
    /// instead of being registered with ItemManager.
    /// </summary>
    public List<AttKeyValue> EquipItemDuel(EntityController hero)
    {
        List<AttKeyValue> returnValue = new List<AttKeyValue>();

        foreach(var item in itemEffects)
        {
            if(!ValidateRestrictions(item, hero.Tags)) continue;

            if(item.Group == ItemGroupType.Solo)            
            {
                var attController = hero.GetComponent<AttributeController>();

                attController.AddAttributeValue(item.Attribute.Key, item.Attribute.Value);
            }
            else
            {
                returnValue.Add(new AttKeyValue{ Key = item.Attribute.Key, Value = item.Attribute.Value });
            }
        }

        return returnValue;
    }
    
    public List<AttKeyValue> EquipItemDuelCyclops(EntityController hero)
    {
        List<AttKeyValue> returnValue = new List<AttKeyValue>();

        foreach (var item in itemEffects)
        {
            if (!ValidateRestrictions(item, hero.Tags)) continue;

            if (item.Group == ItemGroupType.Solo)
            {
                var attController = hero.GetComponent<AttributeController>();

                attController.AddAttributeValue(item.Attribute.Key, item.Attribute.Value);
            }
            else
            {
                returnValue.Add(new AttKeyValue { Key = item.Attribute.Key, Value = item.Attribute.Value });
            }
        }

        // On top of the normal effects, each next-tier bonus from the RefineController that passes
        // the restrictions is applied two times, either added to the hero twice or listed twice
        // for the party.
        var nextTierList = gameObject.GetComponent<RefineController>().GetNextTierBonus();

        foreach (var item in nextTierList)
        {
            if (!ValidateRestrictions(item, hero.Tags)) continue;

            for (int j = 0; j < 2; j++)
            {
                if (item.Group == ItemGroupType.Solo)
                {
                    var attController = hero.GetComponent<AttributeController>();

                    attController.AddAttributeValue(item.Attribute.Key, item.Attribute.Value);
                }
                else
                {
                    returnValue.Add(new AttKeyValue { Key = item.Attribute.Key, Value = item.Attribute.Value });
                }
            }
        }


        return returnValue;
    }

    /// <summary>
    /// Only reads: lists the party effects this hero's tags allow, without registering anything.
    /// </summary>
    public List<AttKeyValue> GetPartyStats(EntityController hero)
    {
        List<AttKeyValue> returnValue = new List<AttKeyValue>();

        foreach(var item in itemEffects)
        {
            if(!ValidateRestrictions(item, hero.Tags)) continue;

            if(item.Group == ItemGroupType.Party)            
            {
                returnValue.Add(new AttKeyValue{ Key = item.Attribute.Key, Value = item.Attribute.Value });
            }
        }

        return returnValue;
    }

    public GameObject GetSkill()
    {
        // Before the skill object is handed out, its ItemMeta, if it has one, is pointed at this
        // item.
        if (Skill != null && Skill.TryGetComponent<ItemMeta>(out var meta))
        {
            meta.ItemData = this;
        }

        return Skill;
    }

    /// <summary>
    /// Restrictions are alternatives: an empty list lets every hero qualify, and otherwise one
    /// shared tag is enough.
    /// </summary>
    bool ValidateRestrictions(ItemAux item, List<string> tags)
    {
        if(item.Restrictions.IsEmpty()) return true;

        foreach(var restr in item.Restrictions)
        {
            if(tags.Contains(restr)) return true;
        }

        return false;
    }

    void SetParm(string type, string value)
    {
        // Keys must match exactly, so unknown keys change nothing; cost, compendiumPriority and
        // locked values go through int.Parse and bool.Parse, which throw on text they cannot read.
        switch(type)
        {
            case "name":
                Name = value.Trim();
                break;
            case "rarity":
                Rarity = value.Trim();
                break;
            case "cost":
                Cost = int.Parse(value);
                break;
            case "description":
                DescriptionText = value.Trim();
                break;
            case "flavor":
                FlavorText = value.Trim();
                break;
            case "locked":
                Locked = bool.Parse(value);
                break;
            case "consumable":
                IsConsumable = true;
                break;
            case "decoration":
                IsDecoration = true;
                break;
            
            case "basic":
                IsBasic = true;
                break;
            case "compendiumPriority":
                PriorityInCompendium = int.Parse(value);
                break;
        }
    }

    [ContextMenu("LoadItem")]
    void LoadItem()
    {
        // Every field is reset first, because LoadData sets only the fields named in the text and
        // appends to itemEffects.
        Name = "";
        Cost = 0;
        Rarity = "";
        IsConsumable = false;
        IsDecoration = false;
        IsBasic = false;
        FlavorText = "";
        DescriptionText = "";
        Locked = false;
        itemEffects = new List<ItemAux>();
        PriorityInCompendium = 1000;

        ID = DataText.name;
        // The text asset's name is both the ID and the sprite's name under Resources/Items/Image.
        Sprite = (Sprite)Resources.Load("Items/Image/" + DataText.name, typeof(Sprite));

        LoadData(DataText.text);
    }

    public int GetSellValue()
    {
        // Half the cost, rounded up: cost 3 sells for 2 and cost 4 also for 2.
        return Mathf.CeilToInt(Cost / 2f);
    }

    [ContextMenu("Set Party Att")]
    void SetPartyAttDebug()
    {
        // Registers the party effects without checking restrictions, and nothing here removes them
        // again.
        foreach(var item in itemEffects)
        {
            if(item.Group == ItemGroupType.Party)
            {
                ItemManager.Instance.RegisterPartyAttributeItem(item.Attribute.Key, item.Attribute.Value);
            }
        }
    }
}



/// <summary>
/// One parsed effect: solo or party, the attribute change, and the hero tags it is limited to, with
/// an empty list meaning no limit.
/// </summary>
[System.Serializable]
public class ItemAux
{
    public ItemGroupType Group;
    public AttributeKeyValue Attribute;
    public List<string> Restrictions = new List<string>();
}

[System.Serializable]
public class AttributeKeyValue
{
    public string Key;
    public AttributeValue Value = new AttributeValue();

    public override string ToString()
    {
        return string.Format("{0}: ({1})", Key, Value);
    }
}
