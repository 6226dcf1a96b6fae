using UnityEngine;

/// <summary>
/// Sits on an item's skill prefab and points back at the item that grants it.
/// </summary>
public class ItemMeta : MonoBehaviour
{
    public ItemData ItemData;
}
