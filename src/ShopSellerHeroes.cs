using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The heroes the shop offers, drawn from the run's hero pool.
/// </summary>
public class ShopSellerHeroes : MonoBehaviour
{
    [SerializeField] private int offerCount = 3;

    public List<HeroDataRework> Offers = new List<HeroDataRework>();

    private void Start()
    {
        FirstShop();
    }

    /// <summary>
    /// Buys an offer into a party slot; false when it is no offer or the slot refuses it.
    /// </summary>
    public bool Buy(HeroDataRework offer, PartyHero slot)
    {
        if (!Offers.Contains(offer) || !slot.ReceiveHero(offer)) return false;
        Offers.Remove(offer);
        return true;
    }

    /// <summary>
    /// Draws the first shop's offers anew from the heroes the pool now allows.
    /// </summary>
    public void FirstShop()
    {
        Offers = HeroDataManager.Instance.possibleHeroes.Except(HeroDataManager.Instance.lockedHeroes).Where(x => x.ID != "king").OrderBy(_ => Random.value).Take(offerCount).ToList();
    }
}
