/*
 * Keeps one persistent ItemManager that sorts the inspector's itemList into per-rarity pools and
 * rolls random items from them. Chances depend on the map layer, or on the turn in duel mode.
 * Awake runs PopulateLists, LoadItemPoolStatus and ReorderItemListBasedOnPriority, and runs all
 * three again on every game mode change, so pools, IDs and the banned and favorited lists always
 * match the current mode. The tier rolls skip anything in removedItems. Those bans and the
 * favorites are saved to PlayerPrefs by item name under numbered keys that are separate for each
 * mode. A separate dictionary sums party-wide attribute bonuses, which are later applied, scaled,
 * to entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using DG.Tweening;
using FM.FloatingText;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
public class ItemManager : MonoBehaviour
{
    [SerializeField] public List<ItemData> itemList = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListUnique = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListLegendary = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListEpic = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListRare = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListCommon = new List<ItemData>();
    /// <summary>
    /// Holds items flagged Locked whose ID is not yet in unlockedItems; UnlockItem moves them into
    /// their rarity pool.
    /// </summary>
    [SerializeField] public List<ItemData> itemListLocked = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListConsumable = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListFoods = new List<ItemData>();
    /// <summary>
    /// Neither PopulateLists nor ClearLists touches this list, so its contents come only from the
    /// inspector; GetRandomCake draws from it.
    /// </summary>
    [SerializeField] public List<ItemData> itemListCakes = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListDecoration = new List<ItemData>();
    [SerializeField] public List<ItemData> itemListMerchant = new List<ItemData>();
    /// <summary>
    /// Banned items, matched by reference; the tier rolls filter them out and SaveItemPoolStatus
    /// stores them by Name.
    /// </summary>
    [SerializeField] public List<ItemData> removedItems = new List<ItemData>();
    [SerializeField] public List<ItemData> favoritedItems = new List<ItemData>();
    /// <summary>
    /// Each row sums to 100 and is picked by map layer divided by 4, clamped to 0..4. Layers 0-3
    /// use row 0, layers 8-11 use row 2, and layer 16 or more uses row 4.
    /// </summary>
    [SerializeField]
    private List<(int, int, int, int)> rarityRatePerNode = new List<(int, int, int, int)>
    {
        //rarity rate (legendary, epic, rare, common)
        (0,0,0,100),
        (0,0,40,60),
        (0,15,40,45),
        (10,25,30,35),
        (20,30,25,25),
    };
    [SerializeField] public Sprite[] rarityBorders;
    [SerializeField] public Color[] rarityColor;
    /// <summary>
    /// Raw positions in itemList, counting removed entries, read by GetRandomEventItem.
    /// </summary>
    [SerializeField] public List<int> itemListEventPoolIndex = new List<int>();
    public static ItemManager Instance;
    /// <summary>
    /// Running total per attribute key, built by Register/RemovePartyAttributeItem and
    /// LoadPartyItems and applied by ReceivePartyItems.
    /// </summary>
    private Dictionary<string, AttributeValue> partyAttributeValues = new();
    /// <summary>
    /// Receives the key, the change just applied (not the new total), and true for removal or false
    /// for addition.
    /// </summary>
    public Action<string, AttributeValue, bool> OnPartyAttributeChange;
    public List<GameObject> partySkills = new();
    /// <summary>
    /// Holds item IDs and is never cleared by PopulateLists, so unlocks survive a game mode switch.
    /// </summary>
    HashSet<string> unlockedItems = new HashSet<string>();
/// <summary>
/// Ban entries are stored at this prefix plus a 0-based index, e.g. "bannedItem0", "bannedItem1";
/// duel mode uses its own prefix.
/// </summary>
private string PlayerPrefBannedKey => (DuelProgressManager.IsGameModeDuel ? "bannedItemDuel" : "bannedItem");

    private string PlayerPrefFavoritedKey => (DuelProgressManager.IsGameModeDuel ? "favoritedItemDuel" : "favoritedItem");
    
    [ContextMenu("Print Database Items")]
    private void PrintDatabaseItems()
    {
        // Only the four tier pools are listed, so unique, consumable, locked and decoration items
        // are left out of the printout.
        var itemListStates = new List<List<ItemData>>()
        {
            itemListCommon,
            itemListRare,
            itemListEpic,
            itemListLegendary
        };

        var infoList = new List<string>();
        foreach (var list in itemListStates)
        {
            foreach (var item in list)
            {
                infoList.Add($"\t{item.Name} ({item.ID}): {item.Cost},");
            }
        }

        print("const itemValues = {\n" + string.Join("\n", infoList) + "\n};");
    }

    [ContextMenu("Print Database Items Stats")]
    private void PrintDatabaseItemsStats()
    {
        // Same four pools as PrintDatabaseItems; each item is printed as a nested block with name,
        // cost, rarity and sprite name.
        var itemListStates = new List<List<ItemData>>()
        {
            itemListCommon,
            itemListRare,
            itemListEpic,
            itemListLegendary
        };

        var infoList = new List<string>();
        foreach (var list in itemListStates)
        {
            foreach (var item in list)
            {
                var starter = "\t" + item.ID + ": {";
                starter += "\n\t\t\"name\": \"" + item.Name + "\",";
                starter += $"\n\t\t\"cost\": {item.Cost},";
                starter += "\n\t\t\"rarity\": \"" + item.Rarity + "\",";
                starter += "\n\t\t\"icon\": \"" + item.Sprite.name + "\",";
                starter += "\n\t},";
                infoList.Add(starter);
            }
        }

        print("itemData = {\n" + string.Join("\n", infoList) + "\n};");
    }


    private void Awake()
    {
        // A second instance destroys its own GameObject and stops before subscribing, so only the
        // first one rebuilds on mode changes.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        PopulateLists();

        LoadItemPoolStatus();
        // Runs after PopulateLists because that method refills the pools in itemList order.
        ReorderItemListBasedOnPriority();

        // The lambda ignores the new mode argument and reads DuelProgressManager.IsGameModeDuel
        // through the PlayerPref key properties instead.
        DuelProgressManager.OnGameModeChange += (_) =>
        {
            PopulateLists();
            LoadItemPoolStatus();
            ReorderItemListBasedOnPriority();
        };
    }

    /// <summary>
    /// OrderBy is stable, so items with equal PriorityInCompendium keep itemList order. The four
    /// fields are replaced by new list instances instead of being sorted in place.
    /// </summary>
    private void ReorderItemListBasedOnPriority()
    {
        itemListCommon = itemListCommon.OrderBy(_item => _item.PriorityInCompendium).ToList();
        itemListRare = itemListRare.OrderBy(_item => _item.PriorityInCompendium).ToList();
        itemListEpic = itemListEpic.OrderBy(_item => _item.PriorityInCompendium).ToList();
        itemListLegendary = itemListLegendary.OrderBy(_item => _item.PriorityInCompendium).ToList();
    }

    /// <summary>
    /// Takes space-separated indices, e.g. "3 7" unlocks the 4th and 8th non-removed items; these
    /// equal the IDs PopulateLists assigns. A string starting with "-1" unlocks nothing, and any
    /// other non-numeric part makes int.Parse throw.
    /// </summary>
    public void UnlockItem(string ids)
    {
        if (ids.StartsWith("-1"))
            return;

        foreach (var id in ids.Split(" "))
        {
            // IDs are dense over the non-removed items, so removed entries are skipped.
            var item = itemList.Where(x => !x.Removed).ElementAt(int.Parse(id));
            unlockedItems.Add(item.ID);
            // Rarities outside this switch get no pool, but their ID still goes into
            // unlockedItems, so the next PopulateLists treats them as unlocked.
            var itemListToPush = item.Rarity switch
            {
                "common" => itemListCommon,
                "rare" => itemListRare,
                "epic" => itemListEpic,
                "legendary" => itemListLegendary,
                "unique" => itemListUnique,
                "consumable" => itemListConsumable,
                _ => null,
            };

            if (itemListToPush != null)
            {
                // In duel mode locked items can already sit in their pool, so Contains keeps an
                // unlock from adding a duplicate.
                if (!itemListToPush.Contains(item))
                    itemListToPush.Add(item);

                itemListLocked.Remove(item);
            }

            // Runs once per ID in the string and does nothing when no compendium instance exists.
            CompendiumController.Instance?.UpdateItems();
        }
    }

    /// <summary>
    /// True when itemListLocked has an entry with the same ID; matching by ID rather than reference
    /// lets a separate ItemData with that ID still count.
    /// </summary>
    public bool IsItemLocked(ItemData checkItem) => itemListLocked.Find(x => x.ID == checkItem.ID);

    /// <summary>
    /// Needs at least 7 sprites; slot 0 is the fallback for any unrecognised rarity string.
    /// </summary>
    public Sprite RarityStringToSpriteBorder(string _rarity)
    {
        return _rarity switch
        {
            "common" => rarityBorders[1],
            "rare" => rarityBorders[2],
            "epic" => rarityBorders[3],
            "legendary" => rarityBorders[4],
            "unique" => rarityBorders[5],
            "consumable" => rarityBorders[6],
            _ => rarityBorders[0]
        };
    }

    /// <summary>
    /// With an empty array this returns black; otherwise it uses the same 7-slot layout as the
    /// border sprites.
    /// </summary>
    public Color RarityStringToColor(string _rarity)
    {
        var color = new Color(0f, 0f, 0f);
        if (rarityColor.Length == 0)
            return color;
        
        color = _rarity switch
        {
            "common" => rarityColor[1],
            "rare" => rarityColor[2],
            "epic" => rarityColor[3],
            "legendary" => rarityColor[4],
            "unique" => rarityColor[5],
            "consumable" => rarityColor[6],
            _ => rarityColor[0]
        };

        return color;
    }

    /// <summary>
    /// Index and ID follow the order of non-removed items and are assigned before the mode filters.
    /// An item therefore has the same ID in both modes, e.g. [A, B(removed), C] gives A=0 and C=1.
    /// </summary>
    private void PopulateLists()
    {
        ClearLists();

        var consoleOut = "const itemValues = {\n";
        var index = 0;
        foreach (var item in itemList)
        {
            if (item.Removed)
                continue;
            item.Index = index;
            item.ID = item.Index + "";
            index++;
            if (DuelProgressManager.IsGameModeDuel && item.DuelBanned)
                continue;
            if (!DuelProgressManager.IsGameModeDuel && item.DuelOnly)
                continue;
            // A locked, not-yet-unlocked item always goes to itemListLocked outside duel mode. In
            // duel mode it does so only when HideInCompendium is set; otherwise it falls through
            // into its normal pool.
            if (item.Locked && !unlockedItems.Contains(item.ID))
            {
                if (!DuelProgressManager.IsGameModeDuel || item.HideInCompendium)
                {
                    itemListLocked.Add(item);
                    continue;
                }
            }
                
            // Decorations are checked before rarity, so they never reach a rarity pool whatever
            // their Rarity says.
            if (item.IsDecoration)
            {
                itemListDecoration.Add(item);
                continue;
            }

            switch (item.Rarity)
            {
                case "common":
                    itemListCommon.Add(item);
                    break;
                case "rare":
                    itemListRare.Add(item);
                    break;
                case "epic":
                    itemListEpic.Add(item);
                    break;
                case "legendary":
                    itemListLegendary.Add(item);
                    break;
                case "unique":
                    itemListUnique.Add(item);
                    break;
                case "consumable":
                    itemListConsumable.Add(item);
                    // Basic consumables sit in both itemListConsumable and itemListFoods.
                    if (item.IsBasicConsumable)
                        itemListFoods.Add(item);
                    break;
            }

            if (!item.DuelBanned && item.Rarity != "consumable" && item.Rarity != "unique")
                consoleOut += $"\t{item.Index}: {item.Cost},\n";
        }

        consoleOut += "};";
    }

    /// <summary>
    /// Leaves itemListCakes, itemListMerchant, removedItems and favoritedItems untouched, so a
    /// rebuild keeps inspector-filled and persisted lists.
    /// </summary>
    void ClearLists()
    {
        itemListLocked.Clear();
        itemListDecoration.Clear();
        itemListCommon.Clear();
        itemListRare.Clear();
        itemListEpic.Clear();
        itemListLegendary.Clear();
        itemListUnique.Clear();
        itemListConsumable.Clear();
        itemListFoods.Clear();
    }


    /// <summary>
    /// A -1 slot means the bag is full; the method then returns false and leaves the bag unchanged.
    /// </summary>
    public bool PutItemInBag(ItemData _item)
    {
        int _slot = BagData.Instance.FindEmptySlotInBag();
        if (_slot != -1)
            BagData.Instance.BagItems[_slot] = _item;
        return _slot != -1;
    }


    public ItemData GetRandomItem()
    {
        // Only logs and still attempts the roll.
        if (itemList.IsEmpty())
            print("EMPTY ITEM LIST, ORDER IS DUCKED");

        return GetRandomItemBasedOnProgress()?.GetDuelSafeRef();
    }

    /// <summary>
    /// An unknown rarity string falls back to the common pool. Banned items are filtered out before
    /// the random pick.
    /// </summary>
    public ItemData GetRandomOfTier(string rarity)
    {
        ItemData itemSelected = rarity switch
        {
            "common" => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            "rare" => itemListRare.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            "epic" => itemListEpic.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            "legendary" => itemListLegendary.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            "unique" => itemListUnique.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            "consumable" => itemListConsumable.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            _ => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random()
        };
        return itemSelected?.GetDuelSafeRef();
    }

    /// <summary>
    /// Also skips anything in removedOptions, so passing earlier picks yields distinct results
    /// within one offer.
    /// </summary>
    public ItemData GetRandomOfTier(string rarity, List<ItemData> removedOptions)
    {
        ItemData itemSelected = rarity switch
        {
            "common" => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            "rare" => itemListRare.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            "epic" => itemListEpic.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            "legendary" => itemListLegendary.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            "unique" => itemListUnique.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            "consumable" => itemListConsumable.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random(),
            _ => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).Where(x => !removedOptions.Contains(x)).Random()
        };
        return itemSelected?.GetDuelSafeRef();
    }

    /// <summary>
    /// Compares lowercased item rarity with the argument as given, so callers must pass a lowercase
    /// rarity. Favorites are not checked against removedItems, and with no favorite of that rarity
    /// it falls back to a normal tier roll.
    /// </summary>
    public ItemData GetRandomOfTierUsingFavorites(string rarity)
    {
        var items = favoritedItems.FindAll(_item => _item.Rarity.ToLower() == rarity).ToList();
        if (items.IsEmpty())
            return GetRandomOfTier(rarity)?.GetDuelSafeRef();
        return items.Random()?.GetDuelSafeRef();
    }
    /// <summary>
    /// Unlike the tier rolls, this does not exclude removedItems.
    /// </summary>
    public ItemData GetRandomFood(List<ItemData> removedOptions = null)
    {
        return (removedOptions != null ? itemListFoods.Where(x => !removedOptions.Contains(x)) : itemListFoods)
            .Random()
            ?.GetDuelSafeRef();
    }
    public ItemData GetRandomCake(List<ItemData> removedOptions = null)
    {
        return (removedOptions != null ? itemListCakes.Where(x => !removedOptions.Contains(x)) : itemListCakes)
            .Random()
            ?.GetDuelSafeRef();
    }

    /// <summary>
    /// Entries are ascending cumulative thresholds out of 100, and the first one above the roll
    /// picks the tier, in the order unique, legendary, epic, rare, common, consumable. With [5, 20,
    /// 50, 100], a roll of 30 fails 5 and 20, passes 50 and gives tier 2 (epic). If no threshold
    /// passes, tier equals the array length, and any tier past 5 falls back to common.
    /// </summary>
    public ItemData GetRandomCustomChance(int[] rarityRate)
    {
        var random = Random.Range(0, 100);
        var tier = 0;
        for (tier = 0; tier < rarityRate.Length; tier++) {
            if (random < rarityRate[tier]) {
                break;
            }
        }
        
        ItemData itemSelected = tier switch
        {
            0 => itemListUnique.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            1 => itemListLegendary.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            2 => itemListEpic.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            3 => itemListRare.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            4 => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            5 => itemListConsumable.FindAll(_item => !removedItems.Contains(_item)).ToList().Random(),
            _ => itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random()
        };
        return itemSelected?.GetDuelSafeRef();
    }
    /// <summary>
    /// One row per duel turn starting at turn 1, each summing to 100; a turn outside 1..10 has no
    /// row.
    /// </summary>
    private List<(int, int, int, int)> rarityRateDuel = new List<(int, int, int, int)>
    {
        //rarity rate (legendary, epic, rare, common)
        (0,0,0,100),
        (0,0,10,90),
        (0,0,20,80),
        (0,10,30,60),
        (0,20,30,50),
        (0,30,30,40),
        (10,30,30,30),
        (15,30,30,25),
        (20,30,30,20),
        (25,30,30,15),
    };

    /// <summary>
    /// Each rate in turn is subtracted from the 0..99 roll until the remainder is below one. For
    /// layer 8 the row is (0,15,40,45), and a roll of 30 fails legendary (0) and epic (15), leaving
    /// 15, which is below 40 and gives rare. The last else covers rows that sum to less than 100.
    /// </summary>
    public ItemData GetRandomItemBasedOnProgress()
    {
        ItemData itemSelected = null;
        var randomResult = Random.Range(0, 100);

        var currentRarityRates = DuelProgressManager.IsGameModeDuel ? GetRarityRateDuel(DuelProgressManager.CurrentTurn) : GetRarityRatePerNodeUsingLayer(Mathf.Clamp(MapGlobalInfo.actualLayer / 4, 0, 4));
        var (legendary, epic, rare, common) = currentRarityRates;
        
        if (randomResult < legendary)
        {
            //legendary
            itemSelected =
                itemListLegendary.FindAll(_item => !removedItems.Contains(_item)).ToList().Random();
        }
        else if ((randomResult -= legendary) < epic)
        {
            //epic
            itemSelected =
                itemListEpic.FindAll(_item => !removedItems.Contains(_item)).ToList().Random();
        }
        else if ((randomResult -= epic) < rare)
        {
            //rare
            itemSelected =
                itemListRare.FindAll(_item => !removedItems.Contains(_item)).ToList().Random();
        }
        else if ((randomResult -= rare) < common)
        {
            //common
            itemSelected =
                itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random();
        }
        else
        {
            //common
            itemSelected =
                itemListCommon.FindAll(_item => !removedItems.Contains(_item)).ToList().Random();
        }

        return itemSelected?.GetDuelSafeRef();
    }

    public (int, int, int, int) GetRarityRatePerNodeUsingLayer(int _index) => rarityRatePerNode[_index];
    
    /// <summary>
    /// turn is 1-based, so turn 1 reads row 0.
    /// </summary>
    public (int, int, int, int) GetRarityRateDuel(int turn) => rarityRateDuel[turn - 1];

    /// <summary>
    /// Picks a raw itemList position from the event pool, with no check against removedItems or
    /// locks.
    /// </summary>
    public ItemData GetRandomEventItem()
    {
        var itemIndex = itemListEventPoolIndex.Random();
        return itemList[itemIndex]?.GetDuelSafeRef();
    }

    /// <summary>
    /// index is the raw position in itemList, not item.Index; the two differ once a removed entry
    /// comes before it.
    /// </summary>
    public ItemData GetItem(int index)
    {
        if (index < 0 || index >= itemList.Count)
            return null;

        return itemList[index]?.GetDuelSafeRef();
    }
    /// <summary>
    /// Returns the first item whose ID string matches, or null.
    /// </summary>
    public ItemData GetItemByID(string id) => itemList.Where(x => x.ID == id).FirstOrDefault()?.GetDuelSafeRef();
    /// <summary>
    /// Existing keys are combined with AttributeValue's + operator; the event receives only the
    /// added value.
    /// </summary>
    public void RegisterPartyAttributeItem(string attributeKey, AttributeValue value)
    {
        if (partyAttributeValues.TryGetValue(attributeKey, out _))
            partyAttributeValues[attributeKey] += value;
        else
            partyAttributeValues.Add(attributeKey, value);

        OnPartyAttributeChange?.Invoke(attributeKey, value, false);
    }
    
    /// <summary>
    /// A missing key counts as zero, so removing from it leaves a negative total. The entry is
    /// deleted once both Flat and Mult reach zero, e.g. registering Flat 5 and then removing Flat 5
    /// drops the key.
    /// </summary>
    public void RemovePartyAttributeItem(string attributeKey, AttributeValue value)
    {
        if (!partyAttributeValues.TryGetValue(attributeKey, out var attValue))
        {
            partyAttributeValues[attributeKey] = new AttributeValue();
            attValue = new AttributeValue();
        }

        var newValue = attValue - value;

        if(newValue.Flat == 0 && newValue.Mult == 0)
            partyAttributeValues.Remove(attributeKey);
        else
            partyAttributeValues[attributeKey] = newValue; 
        
        OnPartyAttributeChange?.Invoke(attributeKey, value, true);
    }
    
    /// <summary>
    /// Returns the live dictionary, so changes by callers affect later ReceivePartyItems calls.
    /// </summary>
    public Dictionary<string, AttributeValue> GetPartyAttributeValues() => partyAttributeValues;

    public AttributeValue GetPartyAttributeValue(string attKey)
    {
        return partyAttributeValues.TryGetValue(attKey, out var value) ? value : new AttributeValue();
    }

    public void RegisterPartySkillItem(GameObject skill) =>
        partySkills.Add(skill);

    /// <summary>
    /// Replaces both collections and raises no OnPartyAttributeChange, so a dictionary obtained
    /// earlier from GetPartyAttributeValues keeps the old values.
    /// </summary>
    public void Clear()
    {
        partyAttributeValues = new();
        partySkills = new();
    }

    /// <summary>
    /// Adds equipped stats on top of what is already there without clearing or raising the event;
    /// calling it twice without Clear counts each stat twice.
    /// </summary>
    public void LoadPartyItems()
    {
        var partyStats = PartyData.Instance.GetAllEquippedPartyStats();
        foreach (var partyStat in partyStats)
        {
            if (!partyAttributeValues.TryAdd(partyStat.Key, partyStat.Value))
                partyAttributeValues[partyStat.Key] += partyStat.Value;
        }
    }

    /// <summary>
    /// Each party skill prefab is instantiated as a child of the entity, in addition to the scaled
    /// attributes.
    /// </summary>
    public void ReceivePartyItems(EntityController entity, float scale = 1)
    {
        ReceivePartyItems(entity.GetComponent<AttributeController>(), scale);
        foreach (var skill in partySkills)
            Instantiate(skill, entity.transform);
    }
    public void ReceivePartyItems(AttributeController attributeController, float scale = 1f)
    {
        foreach (var attribute in partyAttributeValues)
        {
            // scale multiplies every summed value, e.g. 0.5 gives half of each party bonus.
            var value = attribute.Value * scale;
            attributeController.AddAttributeValue(attribute.Key, value);
        }
    }

    /// <summary>
    /// The old keys are deleted from index 0 up to the first missing one before the new list is
    /// written. With 5 saved bans and 3 current ones, keys 0-4 are deleted and 0-2 rewritten, so no
    /// stale keys 3 and 4 remain. Save files are written only outside duel mode.
    /// </summary>
    public void SaveItemPoolStatus()
    {
        var i = 0;
        while (PlayerPrefs.GetString(PlayerPrefBannedKey + i.ToString(), "") != "")
        {
            PlayerPrefs.DeleteKey(PlayerPrefBannedKey + i.ToString());
            i++;
        }

        i = 0;
        foreach (var item in removedItems)
        {
            PlayerPrefs.SetString(PlayerPrefBannedKey + i.ToString(), item.Name);
            i++;
        }

        i = 0;
        while (PlayerPrefs.GetString(PlayerPrefFavoritedKey + i.ToString(), "") != "")
        {
            PlayerPrefs.DeleteKey(PlayerPrefFavoritedKey + i.ToString());
            i++;
        }

        i = 0;
        foreach (var item in favoritedItems)
        {
            PlayerPrefs.SetString(PlayerPrefFavoritedKey + i.ToString(), item.Name);
            i++;
        }

        if (!DuelProgressManager.IsGameModeDuel)
            WickedSaveManager.Instance.SaveAll();
    }

    /// <summary>
    /// Reads keys from index 0 until the first empty one. Each stored name picks only the first
    /// itemList entry with that name, and names with no match are skipped.
    /// </summary>
    public void LoadItemPoolStatus()
    {
        int i = 0;
        removedItems.Clear();
        while (PlayerPrefs.GetString(PlayerPrefBannedKey + i.ToString(), "") != "")
        {
            var ifAlreadyAdded = false;
            foreach (var item in itemList)
            {
                if (item.Name == PlayerPrefs.GetString(PlayerPrefBannedKey + i.ToString(), "") && !ifAlreadyAdded)
                {
                    ifAlreadyAdded = true;
                    if (!removedItems.Contains(item))
                        removedItems.Add(item);
                }
            }

            i++;
        }

        i = 0;
        favoritedItems.Clear();
        while (PlayerPrefs.GetString(PlayerPrefFavoritedKey + i.ToString(), "") != "")
        {
            var ifAlreadyAdded = false;
            foreach (var item in itemList)
            {
                if (item.Name == PlayerPrefs.GetString(PlayerPrefFavoritedKey + i.ToString(), "") && !ifAlreadyAdded)
                {
                    ifAlreadyAdded = true;
                    if (!favoritedItems.Contains(item))
                        favoritedItems.Add(item);
                }
            }

            i++;
        }
    }
}
