using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The item compendium: lists the items that can drop, refreshed when items unlock.
/// </summary>
public class CompendiumController : MonoBehaviour
{
    public static CompendiumController Instance;

    public List<ItemData> Items = new List<ItemData>();

    private void Awake()
    {
        Instance = this;
    }

    public void UpdateItems()
    {
        var manager = ItemManager.Instance;
        Items = manager.itemListCommon.Concat(manager.itemListRare).Concat(manager.itemListEpic).Concat(manager.itemListLegendary).ToList();
    }
}
