using UnityEngine;

/// <summary>
/// The state of a party hero's slot, picked and let go as a shop hero's is.
/// </summary>
public class PartyHeroInputState : ShopHeroInputState
{
    public PartyHeroInputState(GameObject gameObject) : base(gameObject)
    {
    }
}
