/*
 * Runs one party slot in the hero shop. It holds a hero's HeroData and reacts to drops: a shop
 * hero is bought into an empty slot, matching synergy tokens level the hero, and another slot
 * swaps with this one. Hover and drag-over show tooltips that preview each outcome. Awake takes
 * the tooltip and dragger from the shop, so the shop reference must be set first. Pointer down
 * fades the image and starts the dragger; pointer up ends it and restores the color.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

using UnityEngine.EventSystems;
using Heroes;
using Audio;
using Data;

public class SlotContainer : MonoBehaviour, IBeginDragHandler, IDragHandler, IDropHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IHeroHolder, IPointerEnterHandler, IPointerExitHandler
{
    public HeroData HeroData = new HeroData();
    [FormerlySerializedAs("positionName")] public string PositionName;
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Image heroImage;
    [FormerlySerializedAs("LevelUpFX")]
    [SerializeField] private GameObject levelUpFX;
    [SerializeField] private AudioClip levelUpSFX;
    [SerializeField] private UI.ShopWindow shop;
    [SerializeField] private SlotLevel slotLevel;
    [SerializeField] private AudioClip tokenUpSFX;

    private DraggerContainer dragger;
    /// <summary>
    /// Captured in Awake so Fade can halve its alpha and DeFade can restore it.
    /// </summary>
    private Color startingColor;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // An empty slot cancels its own drag by clearing pointerDrag, so there is nothing to drop
        // elsewhere.
        if (!HeroData.IsValid())
        {
            eventData.pointerDrag = null;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Checks the dragged object as a shop hero, then as tokens, then as another slot; the first
    /// match handles the drop.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        HeroDisplay heroDisplay = eventData.pointerDrag.GetComponent<HeroDisplay>();
        if (heroDisplay)
        {
            // The && stops shop.Buy from being called when the slot is already occupied.
            if (!HeroData.IsValid() && shop.Buy(heroDisplay, this))
            {
                AudioMenuOpener.Play(SoundType.YES);
            }
            else
                AudioMenuOpener.Play(SoundType.NO);
            return;
        }

        TokenDisplay tokenDisplay = eventData.pointerDrag.GetComponent<TokenDisplay>();
        // Tokens that fail validation fall through to the slot check, and a token object without a
        // SlotContainer is then ignored.
        if (tokenDisplay && ValidateTokenType(tokenDisplay.Synergy))
        {
            AddTokens(tokenDisplay);
            return;
        }

        SlotContainer slotContainer = eventData.pointerDrag.GetComponent<SlotContainer>();
        if (slotContainer)
        {
            shop.Swap(slotContainer, this);
            AudioMenuOpener.Play(SoundType.YES);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {

    }

    public Hero GetHero()
    {
        return HeroData.Hero;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (HeroData.IsValid())
            dragger.SetUp(HeroData.Hero);

        // if hovering, disable hover
        TooltipManager.Instance.End();

        Fade();
    }

    /// <summary>
    /// Without a drag, shows this slot's hero or help text; during a drag, previews what dropping
    /// the dragged object here would do.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        // not dragging
        if (!eventData.dragging)
        {
            if (HeroData.IsValid())
            {
                ShopTooltip.Instance.SetUp(HeroData);
            }
            else
                TooltipManager.Instance.SetUp("", PositionName, "Buy shop heroes by dragging them here.\nSwap party heroes to this position\nby dragging them here.");

            AudioMenuOpener.Play(SoundType.HOVER);
            return;
        }

        // Load tooltip for dragged content over this panel
        if (!eventData.pointerDrag)
            return;


        // Dragging content over the panel
        var heroHolder = eventData.pointerDrag.GetComponent<IHeroHolder>();
        // Both shop heroes and party slots carry IHeroHolder, so this branch covers both; dragging
        // a slot over itself shows nothing.
        if (heroHolder != null)
        {
            // Hero to buy
            if (heroHolder is HeroDisplay)
            {
                if (HeroData.IsValid())
                {
                    TooltipManager.Instance.SetUp(new ColoredText("X", Color.red), "Position is occupied!", "Sell me or find another spot!");
                    AudioMenuOpener.Play(SoundType.NO);
                }

                else
                {
                    TooltipManager.Instance.SetUp("", "This slot is empty", string.Format("Buy hero for {0}", new ColoredText(string.Format("{0} gold", ((HeroDisplay)heroHolder).MyHero.Cost), Color.yellow)));
                    AudioMenuOpener.Play(SoundType.HOVER);
                }
            }

            // Switching this hero for another one in the same panel
            else if (heroHolder is SlotContainer && ((SlotContainer)heroHolder) != this)
            {
                TooltipManager.Instance.SetUp("", "Swap", this.PositionName + " <-> " + ((SlotContainer)heroHolder).PositionName);
                AudioMenuOpener.Play(SoundType.HOVER);
            }

            return;
        }

        // Dragging tokens over the hero
        TokenDisplay tokenDisplay = eventData.pointerDrag.GetComponent<TokenDisplay>();
        // This preview matches the checks in ValidateTokenType but tests for max level with ==
        // instead of >=.
        if (tokenDisplay && HeroData.IsValid())
        {
            bool found = false;
            foreach (SynergyData synergy in HeroData.Hero.HeroSynergies)
            {
                if (synergy == tokenDisplay.Synergy)
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                TooltipManager.Instance.SetUp(new ColoredText("X", Color.red), string.Format("This hero is not a {0}!", new ColoredText(tokenDisplay.Synergy.Name, tokenDisplay.Synergy.Color)));
                AudioMenuOpener.Play(SoundType.NO);
            }
            else
            {
                if (HeroData.Level == HeroData.MaxLevel)
                {
                    TooltipManager.Instance.SetUp(new ColoredText("X", Color.red), "Already at max level!");
                    AudioMenuOpener.Play(SoundType.NO);
                }
                else
                {
                    // For example, 3 tokens per level with 1 held needs 2 more: a stack of 5 shows
                    // "Consume 2 ... tokens to level up?", and a stack of 1 shows "You will need 1
                    // more token".
                    int amountNeeded = HeroData.TokensPerLevel - HeroData.Tokens;
                    string coloredTokenName = new ColoredText(tokenDisplay.Synergy.Name, tokenDisplay.Synergy.Color);

                    if(tokenDisplay.Count >= amountNeeded)
                    {
                        TooltipManager.Instance.SetUp("", string.Format("Consume {0} {1} token{2} to level up?",
                                                                        amountNeeded,
                                                                        coloredTokenName,
                                                                        amountNeeded == 1 ? "" : "s"), 
                                                                        
                                                                        string.Format("Level {0} -> Level {1}", HeroData.Level, HeroData.Level + 1));
                    }
                    else
                        TooltipManager.Instance.SetUp("", string.Format("Consume {0} {1} token{2}?",
                                                                        tokenDisplay.Count,
                                                                        coloredTokenName,
                                                                        tokenDisplay.Count == 1 ? "" : "s"),

                                                                        string.Format("You will need {0} more token{1} to level up.",
                                                                        amountNeeded - tokenDisplay.Count,
                                                                        (amountNeeded - tokenDisplay.Count) == 1 ? "" : "s"));

                    AudioMenuOpener.Play(SoundType.HOVER);
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // The dragger is ended on every release, including a press on an empty slot where it was
        // never set up.
        TooltipManager.Instance.End();

        dragger.End();
        DeFade();
    }

    private void Awake()
    {
        startingColor = heroImage.color;

        // Sets the static tooltip instance from this shop, so hover tooltips of every slot go
        // through that shop's tooltip.
        ShopTooltip.Instance = shop.Tooltip;
        dragger = shop.Dragger;
    }

    /// <summary>
    /// Builds new HeroData from a bare Hero, so this slot starts with that data's defaults.
    /// </summary>
    public void SetHero(Hero hero)
    {
        HeroData = new HeroData(hero);
        heroImage.sprite = hero.Sprite;

        slotLevel.SetUp(HeroData);

        DeFade();
    }

    public void SetHero(HeroData heroData)
    {
        HeroData = heroData;

        // Invalid data leaves the current sprite in place, and slotLevel.SetUp returns at once for
        // it.
        if (HeroData.IsValid())
        {
            heroImage.sprite = heroData.Hero.Sprite;
        }

        slotLevel.SetUp(HeroData);

        DeFade();
    }

    // Sets the hero in this slot as given and returns the previously existing hero.
    public HeroData Swap(HeroData data)
    {
        // The returned data is built before this slot is set or cleared.
        HeroData response = new HeroData(HeroData);

        // Invalid incoming data empties this slot instead of storing it.
        if(data.IsValid())
        {
            SetHero(data);
        }
        else
        {
            Clear();
        }

        return response;
    }

    public void Clear()
    {
        HeroData.Clear();

        slotLevel.ShutDown();

        heroImage.sprite = defaultSprite;
    }

    private void Fade()
    {
        Color fadedColor = startingColor;
        fadedColor.a = 0.5f;

        heroImage.color = fadedColor;
    }

    private void DeFade()
    {
        heroImage.color = startingColor;
    }

    /// <summary>
    /// Accepts tokens only for a valid hero below max level that has the token's synergy.
    /// </summary>
    private bool ValidateTokenType(SynergyData synergy)
    {
        if (!HeroData.IsValid())
        {
            return false;
        }

        // Full level
        if(HeroData.Level >= HeroData.MaxLevel)
        {
            return false;
        }

        foreach (SynergyData heroSynergy in HeroData.Hero.HeroSynergies)
        {
            if (heroSynergy == synergy)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Example: 3 tokens per level, 1 held, a stack of 4: 2 are required, so tokens reset to 0 and
    /// the level rises by 1, and any extra is not carried over.
    /// </summary>
    private void AddTokens(TokenDisplay tokenDisplay)
    {
        int tokensToAdd = tokenDisplay.Count;

        int currentTokens = HeroData.Tokens;
        int tokensRequired = HeroData.TokensPerLevel - currentTokens;

        if (tokensRequired <= tokensToAdd)
        {
            HeroData.Tokens = 0;
            HeroData.Level++;

            // The level-up effect object is destroyed after 2 seconds.
            Destroy(Instantiate(levelUpFX, transform), 2f);
            SoundManager.Play(levelUpSFX, AudioVolumes.ShopVolume);
        }
        else
        {
            HeroData.Tokens += tokensToAdd;

            SoundManager.Play(tokenUpSFX, AudioVolumes.ShopVolume);
        }

        // Passes the count the hero needed before this drop, not the count added.
        tokenDisplay.RemoveTokens(tokensRequired);
        slotLevel.SetUp(HeroData);
    }
}
