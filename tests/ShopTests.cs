/*
 * Tests the drag-and-drop shop: dragging a hero card onto a slot buys the hero if the slot is
 * empty and gold is enough, and dragging one slot onto another swaps or moves heroes. It also
 * tests dropping synergy tokens on a slot to level a hero up to its maximum, and the hero and
 * synergy tooltip texts. `Shop` builds the camera, tooltips, shop data and three named slots.
 * `Drop` plays one drag over a slot and returns the tooltip shown during the hover, so most
 * assertions pair the tooltip text with the state after the drop.
 */
using System.Linq;
using Heroes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopTests : World
{
    /// <summary>
    /// The tooltip text holds three per-level values, so the tooltip test can check which of them
    /// is highlighted.
    /// </summary>
    private static Hero Hero(string name, int cost, SynergyData synergy)
    {
        var hero = ScriptableObject.CreateInstance<Hero>();
        (hero.Name, hero.Cost, hero.Sprite, hero.TooltipText) = (name, cost, Sprite.Blank(name), "Hits for (10/20/30).");
        hero.HeroSynergies.Add(synergy);
        return hero;
    }

    /// <summary>Drags a part over the slot and drops it there; gives the tooltip shown on the way.</summary>
    private static string Drop(Component dragged, SlotContainer slot)
    {
        // Setting `pointerDrag` and `dragging` makes the slot treat the enter and the drop as a
        // drag of that part. The tooltip is read after one step but before `OnDrop`, so it shows
        // the state before the drop, and `Single` requires exactly one tooltip.
        var pointer = new PointerEventData(EventSystem.current) { pointerDrag = dragged.gameObject, dragging = true };
        slot.OnPointerEnter(pointer);
        Engine.Step();
        string shown = TooltipTests.Shown().Single();
        slot.OnDrop(pointer);
        slot.OnPointerExit(pointer);
        Engine.Step();
        return shown;
    }

    /// <summary>
    /// `ShopData` is built before the slots, and the engine is stepped before returning, so the
    /// slots exist and have run a frame.
    /// </summary>
    private static (UI.ShopWindow shop, SlotContainer[] slots, HeroDisplay[] cards) Shop(params Hero[] heroes)
    {
        Content.Camera();
        Content.Tooltips();
        Content.Build<ShopData>("ShopData");
        var (shop, slots, cards) = Content.SlotShop(new[] { "Front", "Back", "Side" }, heroes);
        Engine.Step();
        return (shop, slots.ToArray(), cards.ToArray());
    }

    [Fact]
    public void DraggedHeroesAreBoughtIntoEmptySlotsAndSlotsSwap()
    {
        var fire = Probe.Make<SynergyData>(("Name", "fire"), ("Color", Color.red));
        var (shop, slots, cards) = Shop(Hero("Knight", 3, fire), Hero("Archer", 4, fire), Hero("Giant", 9, fire));
        var (front, back, side) = (slots[0], slots[1], slots[2]);

        front.OnPointerEnter(new PointerEventData(EventSystem.current));
        Engine.Step();
        // With no drag, hovering an empty slot shows only its name and usage text.
        Assert.Equal("Front|Buy shop heroes by dragging them here.\nSwap party heroes to this position\nby dragging them here.", TooltipTests.Shown().Single());
        // Pointer down on a card must activate the shop's dragger, and pointer up must hide it.
        cards[0].OnPointerDown(null);
        Assert.True(shop.Dragger.gameObject.activeSelf);
        Assert.Equal("This slot is empty|Buy hero for <color=#FFEB04>3 gold</color>", Drop(cards[0], front));
        cards[0].OnPointerUp(null);
        Assert.False(shop.Dragger.gameObject.activeSelf);
        // The Knight costs 3 and gold is expected to be 7 afterwards, so the shop starts at 10
        // gold. The bought card's text becomes "Sold!".
        Assert.Equal(("Knight", 7, "Sold!"), (front.GetHero().Name, ShopData.Instance.Gold, cards[0].GetComponentInChildren<TMP_Text>().text));

        // The Archer (cost 4) is refused on the occupied front slot but bought on the empty back
        // slot, so gold goes from 7 to 3.
        Assert.Equal("<color=#FF0000>X</color>|Position is occupied!|Sell me or find another spot!", Drop(cards[1], front));
        Drop(cards[1], back);
        Assert.Equal(("Knight", "Archer", 3), (front.GetHero().Name, back.GetHero().Name, ShopData.Instance.Gold));

        // Slot-to-slot drops swap heroes. A drop onto an empty slot moves the hero, leaving the
        // source empty with its level display hidden.
        Assert.Equal("Swap|Back <-> Front", Drop(front, back));
        Assert.Equal(("Archer", "Knight"), (front.GetHero().Name, back.GetHero().Name));
        Drop(front, side);
        Assert.Equal((false, "Archer"), (front.HeroData.IsValid(), side.GetHero().Name));
        Assert.False(front.GetComponentInChildren<SlotLevel>(true).gameObject.activeSelf);
        // The Giant costs 9 with only 3 gold, so the front stays empty and gold is unchanged.
        Drop(cards[2], front);
        Assert.Equal((false, 3), (front.HeroData.IsValid(), ShopData.Instance.Gold));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TokensOfTheHerosSynergyLevelItUpToMax()
    {
        var fire = Probe.Make<SynergyData>(("Name", "fire"), ("Color", Color.red));
        var ice = Probe.Make<SynergyData>(("Name", "ice"), ("Color", Color.blue));
        var slot = Shop().slots[0];
        slot.SetHero(Hero("Knight", 3, fire));
        var level = slot.GetComponentInChildren<SlotLevel>();
        string Dots() => ((TMP_Text)Engine.GetField(level, "tokensText")).text;
        Sprite Rank() => ((UnityEngine.UI.Image)Engine.GetField(level, "rankImage")).sprite;
        TokenDisplay Token(SynergyData synergy, int count) => Probe.Make<TokenDisplay>(("Count", count), ("Synergy", synergy));
        string black = "<color=#000000>.</color>";

        // Three tokens make a level here. One fire token gives level 1 with 1 token, so the dots
        // show one filled and two black, and 2 more are needed.
        Assert.Equal("Consume 1 <color=#FF0000>fire</color> token?|You will need 2 more tokens to level up.", Drop(Token(fire, 1), slot));
        Assert.Equal((1, 1, "." + black + black), (slot.HeroData.Level, slot.HeroData.Tokens, Dots()));
        var five = Token(fire, 5);
        // From 1 token, 2 of the five complete the level: level 2, 0 tokens, rank 1, and 5 − 2 = 3
        // left on the token.
        Assert.Equal("Consume 2 <color=#FF0000>fire</color> tokens to level up?|Level 1 -> Level 2", Drop(five, slot));
        Assert.Equal((2, 0, black + black + black, "rank 1", 3), (slot.HeroData.Level, slot.HeroData.Tokens, Dots(), Rank().name, five.Count));
        // The remaining 3 tokens make level 3. The dots are then empty, the rank becomes rank 2,
        // and the used-up token object is destroyed.
        Drop(five, slot);
        Assert.Equal((3, "", "rank 2", false), (slot.HeroData.Level, Dots(), Rank().name, (bool)five));

        var three = Token(fire, 3);
        // At max level, and for a synergy the hero lacks, the drop is refused and the token keeps
        // its 3.
        Assert.Equal("<color=#FF0000>X</color>|Already at max level!", Drop(three, slot));
        Assert.Equal("<color=#FF0000>X</color>|This hero is not a <color=#0000FF>ice</color>!", Drop(Token(ice, 3), slot));
        Assert.Equal((3, 3), (slot.HeroData.Level, three.Count));

        slot.OnPointerEnter(new PointerEventData(EventSystem.current));
        Engine.Step();
        // `texts` is a deferred LINQ query, so the second assertion re-reads the tooltip's texts
        // after the switch to the synergy view.
        var texts = ShopTooltip.Instance.GetComponentsInChildren<TMP_Text>().Select(t => t.text);
        // At level 3, the third of the (10/20/30) values is drawn white and the others grey.
        Assert.Equal(new[] { "Knight", "Level 3 (max lvl)\n<color=#FF0000>fire</color> ", "Hits for (<color=#808080>10</color>/<color=#808080>20</color>/<color=#FFFFFF>30</color>).", "(Hold shift for more information)" }, texts);
        // The synergy needs a `SynergyBonusBase` before `SetUp` can show its tier and bonus lines.
        // Pressing Shift then switches to the synergy view.
        fire.gameObject.AddComponent<SynergyBonusBase>();
        ShopTooltip.Instance.SetUp(fire, 3);
        InputManager.PlayerControls.ShopActions.Shift.Press();
        Engine.Step();
        Assert.Equal(new[] { "<color=#FF0000>fire</color>", "Tier 1\n(+1 hero for next tier)", "Burn for (<color=#FF0000>2</color>/<color=#808080>4</color>/<color=#808080>6</color>).", "Hot." }, texts);
        Assert.Empty(Engine.Exceptions);
    }
}
