using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's bag: a fixed number of item slots; an empty slot is null.
/// </summary>
public class BagData : MonoBehaviour
{
    public static BagData Instance;

    [SerializeField] private int bagSize = 8;

    public List<ItemData> BagItems = new List<ItemData>();

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        SetUp(true);
    }

    /// <summary>
    /// clear empties every slot; otherwise the items stay and the bag is brought to its size.
    /// </summary>
    public void SetUp(bool clear)
    {
        if (clear)
            BagItems.Clear();
        while (BagItems.Count < bagSize)
            BagItems.Add(null);
    }

    public int FindEmptySlotInBag() => BagItems.FindIndex(item => item == null);
}
