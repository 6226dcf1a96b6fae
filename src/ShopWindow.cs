using System.Collections.Generic;
using Heroes;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The party-slot shop: heroes bought by dragging their cards onto the slots, paid from the
    /// shop's gold, and slots swapped by dragging one onto another.
    /// </summary>
    public class ShopWindow : MonoBehaviour
    {
        [SerializeField] private ShopTooltip tooltip;
        [SerializeField] private DraggerContainer dragger;
        [SerializeField] private List<HeroDisplay> cards = new List<HeroDisplay>();
        [SerializeField] private List<Hero> heroes = new List<Hero>();

        public ShopTooltip Tooltip => tooltip;
        public DraggerContainer Dragger => dragger;

        /// <summary>
        /// Each card shows its hero on sale, bought through this window.
        /// </summary>
        private void Start()
        {
            for (int i = 0; i < cards.Count; i++)
                cards[i].Initialize(heroes[i], this);
        }

        /// <summary>
        /// Puts the card's hero in the slot and marks the card sold; false when the gold is short.
        /// </summary>
        public bool Buy(HeroDisplay heroDisplay, SlotContainer slot)
        {
            var hero = heroDisplay.MyHero;
            if (ShopData.Instance.Gold < hero.Cost)
                return false;

            ShopData.Instance.Gold -= hero.Cost;
            slot.SetHero(hero);
            heroDisplay.SetSold();
            return true;
        }

        public void Swap(SlotContainer from, SlotContainer to)
        {
            // Each slot takes a copy, so the two never share one HeroData.
            to.Swap(from.Swap(new HeroData(to.HeroData)));
        }
    }
}
