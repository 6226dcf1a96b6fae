using UnityEngine;

/// <summary>
/// The state of a shop item's slot, picked and let go as a shop hero's is.
/// </summary>
public class ShopItemInputState : ShopHeroInputState
{
    public ShopItemInputState(GameObject gameObject) : base(gameObject)
    {
    }
}
