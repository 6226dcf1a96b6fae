using System.Linq;
using UnityEngine;

/// <summary>
/// The shop's pile of synergy tokens, its children; the last one is drawn on top.
/// </summary>
public class ShopTokenPanel : MonoBehaviour
{
    public static ShopTokenPanel Instance;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// The token on top of the pile, or null when the pile is empty.
    /// </summary>
    public GameObject GetTopMost()
    {
        return GetComponentsInChildren<ShopTokenDisplay>().LastOrDefault()?.gameObject;
    }
}
