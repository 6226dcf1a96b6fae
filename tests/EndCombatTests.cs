/*
 * Checks the end-of-combat HUD built on the title scene. It covers hero panels showing portrait,
 * level, death and MVP marks, duel-card panels with item slots and stat bars, tooltips on item
 * slots and portraits, and income entries for items, heroes and tokens. Items() installs seven
 * rarity borders and colours so that a slot's background and text colour reveal the item's rarity.
 * Field reads private fields by name.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndCombatTests : World
{
    /// <summary>
    /// Throws InvalidCastException if the field holds another type.
    /// </summary>
    private static T Field<T>(Component c, string name) => (T)Engine.GetField(c, name);

    private static HeroDataRework Mage()
    {
        var mage = Content.Hero("mage", "Mage", ("hp", 150), ("ap", 20));
        mage.Sprite = Sprite.Blank("mage");
        return mage;
    }

    /// <summary>The title scene with the item manager's rarity borders and colours.</summary>
    private static List<ItemData> Items()
    {
        var (_, items) = TitleScene();
        ItemManager.Instance.rarityBorders = Enumerable.Range(0, 7).Select(i => Sprite.Blank("border " + i)).ToArray();
        ItemManager.Instance.rarityColor = new[] { Color.white, Color.gray, Color.blue, Color.magenta, Color.yellow, Color.red, Color.green };
        return items;
    }

    [Fact]
    public void HeroPanelShowsThePortraitByLevelAndTheDeathAndMvpMarks()
    {
        var panel = Content.EndCombatHero(1);
        var mage = Mage();
        mage.Level = 2;
        // The override takes over from level 3, choosing sprites[Level - minLevel].
        mage.gameObject.AddComponent<HeroSpriteOverride>().SetField("heroData", mage).SetField("minLevel", 3)
            .SetField("sprites", Enumerable.Range(0, 4).Select(i => Sprite.Blank("mage gold " + i)).ToList());
        var (portrait, level) = (Field<Image>(panel, "heroImage"), Field<Image>(panel, "heroLevelIndicator"));

        panel.SetHero(mage);
        // At level 2 the base portrait shows, and the level indicator uses sprite Level - 1
        // ("level 1").
        Assert.Equal(("mage", "level 1"), (portrait.sprite.name, level.sprite.name));
        mage.Level = 3;
        panel.SetHero(mage);
        // At level 3 the override gives index 3 - 3 = 0, and the indicator shows "level 2".
        Assert.Equal(("mage gold 0", "level 2"), (portrait.sprite.name, level.sprite.name));

        panel.SetDeathState(true);
        Assert.Equal((true, Color.gray), (Field<Image>(panel, "deadFeedbbackX").enabled, portrait.color));
        panel.SetMvpSpriteState(false);
        // Setting the sprite re-shows the indicator, even after it was hidden.
        panel.SetMvpSprite(panel.svpSprite);
        var mvp = Field<Image>(panel, "mvpIndicator");
        Assert.Equal((true, "svp"), (mvp.gameObject.activeSelf, mvp.sprite.name));

        panel.SetHero(null);
        Assert.Equal((false, false, false, false), (portrait.enabled, level.enabled, panel.GetItemSlot(2).gameObject.activeSelf, panel.healTotalBar.gameObject.activeSelf));
        // Slots run from 0 to 2; index 3 returns null.
        Assert.Null(panel.GetItemSlot(3));
    }

    [Fact]
    public void DuelPanelFillsItsItemSlotsAndStatBarsFromTheCard()
    {
        var sword = Items().Single(i => i.Name == "Iron Sword");
        sword.Sprite = Sprite.Blank("sword");
        sword.Refine = 1;
        var panel = Content.EndCombatHero(2);

        panel.SetHeroDuel(new DuelHeroCard { ID = "mage", Level = 2, Items = { sword.ID } });
        var slots = Enumerable.Range(0, 3).Select(i => panel.GetItemSlot(i)).ToList();
        Assert.Equal(new[] { "sword", null, null }, slots.Select(s => Field<Image>(s, "itemImage").sprite?.name));
        // Rarity picks the border, so the sword uses "border 1" and empty slots fall back to
        // "border 0".
        Assert.Equal(new[] { "border 1", "border 0", "border 0" }, slots.Select(s => Field<Image>(s, "itemImageBg").sprite.name));
        Assert.Equal(("+1", Color.gray), (Field<TMP_Text>(slots[0], "refine").text, Field<TMP_Text>(slots[0], "refine").color));

        // Arguments pair a value with its maximum: 30/120 fills the bar to 0.25 and shows 25%,
        // 50/100 shows 50%, and 0/40 shows 0%.
        panel.SetBarsDuel(30, 120, 50, 100, 0, 40);
        Assert.Equal(0.25f, panel.damageDeltBar.value);
        Assert.Equal(new[] { "30<color=#333>/25%</color>", "50<color=#333>/50%</color>", "0<color=#333>/0%</color>" },
            new[] { panel.damageDeltText.text, panel.damageTakenText.text, panel.healTotalText.text });
        // A heal maximum of 0 still shows 0% rather than dividing by zero.
        panel.SetBarsDuel(30, 120, 50, 100, 0, 0);
        Assert.Equal("0<color=#333>/0%</color>", panel.healTotalText.text);

        panel.SetHeroDuel(new DuelHeroCard { ID = "nobody", Level = 1 });
        // An unknown hero id disables the portrait.
        Assert.False(Field<Image>(panel, "heroImage").enabled);
    }

    [Fact]
    public void ItemSlotsAndPortraitShowTooltipsWithThePanelsHero()
    {
        Content.Camera();
        Content.Tooltips(("gold", Color.yellow));
        var sword = Items().Single(i => i.Name == "Iron Sword");
        var skill = new GameObject("Fireball");
        var preset = skill.AddComponent<TooltipPresetSkill>();
        preset.Title = "fireball";
        skill.AddComponent<TooltipColumnSetup>().Presets.Add(preset);
        sword.Skill = skill;
        var panel = Content.EndCombatHero(1);
        panel.SetHero(Mage());

        panel.GetItemSlot(0).SetItemData(sword);
        panel.GetItemSlot(0).OnPointerEnter(null);
        Engine.Step();
        // The burn values at the panel hero's level 1 are white and the others gray; lines are
        // joined with "|".
        Assert.Equal(new[] { "<color=#808080>Iron Sword</color>|A plain blade.|<sprite=0>+10", "Fireball|4s|Deals 20 damage, then (<color=#FFFFFF>10</color>/<color=#808080>20</color>/<color=#808080>30</color>) burn." }, TooltipTests.Shown());

        panel.GetItemSlot(1).SetItemNoone();
        panel.GetItemSlot(2).SetItemDefault();
        // Exiting slot 1 closes the sword tooltip, so the inactive check sees only what hovering
        // an empty slot does.
        panel.GetItemSlot(1).OnPointerExit(null);
        panel.GetItemSlot(1).OnPointerEnter(null);
        Assert.False(TooltipManager.TooltipActive);
        panel.GetItemSlot(2).OnPointerEnter(null);
        Engine.Step();
        Assert.Equal("<color=#FFEB04>Locked slot</color>|Level up to unlock this slot.", TooltipTests.Shown().Single());

        // Both portrait triggers show the same hero tooltip.
        foreach (var portrait in new MonoBehaviour[] { panel.GetComponentInChildren<SimpleTooltipTriggerHeroRuntime>(), panel.GetComponentInChildren<RunHistoryHeroTooltip>() })
        {
            ((UnityEngine.EventSystems.IPointerEnterHandler)portrait).OnPointerEnter(null);
            Engine.Step();
            Assert.Equal("Mage|Lvl 1|Casts for 20 damage.|(Hold Shift)", TooltipTests.Shown().Single());
        }
    }

    [Fact]
    public void IncomeEntriesShowTheirTextsAndTooltips()
    {
        Content.Camera();
        Content.Tooltips(("common", Color.gray), ("Mage", Color.red), ("fire", Color.green));
        var sword = Items().Single(i => i.Name == "Iron Sword");
        var (control, itemPrefab, heroPrefab, tokenPrefab) = Content.Income(3);
        // Income(3) builds three entries, so index 3 returns null.
        Assert.Null(control.SetIncome(itemPrefab, 3));

        var item = control.SetIncome(itemPrefab, 0).GetComponent<EndCombatHudItemIncome>();
        item.SetItemData(sword);
        item.SetName("Iron Sword");
        Assert.Equal("<color=#808080>Iron Sword</color>", Field<TextMeshProUGUI>(item, "itemName").text);
        item.OnPointerEnter(null);
        Engine.Step();
        Assert.Equal("<color=#808080>Iron Sword</color>|A plain blade.|<sprite=0>+10", TooltipTests.Shown().Single());

        var hero = control.SetIncome(heroPrefab, 1).GetComponent<EndCombatHudHeroIncome>();
        hero.SetHeroName("Mage");
        hero.SetHeroLevel("2");
        // Level "2" becomes "LV.2", and the tier sprite is "tier 1".
        Assert.Equal(("Mage LV.2", "tier 1"), (Field<TextMeshProUGUI>(hero, "heroTextIncome").text, Field<Image>(hero, "heroTier").sprite.name));
        hero.OnPointerEnter(null);
        Engine.Step();
        Assert.Equal("<color=#FF0000>- Mage -</color>|<color=#FF0000>Mage LV.2</color> joined the party!", TooltipTests.Shown().Single());

        var token = control.SetIncome(tokenPrefab, 2).GetComponent<EndCombatHudTokenIncome>();
        token.SetTokenName("fire");
        token.SetTokenIncome(2);
        // The token name is capitalised to "Fire Token", and the amount appears as +2 in #2f5.
        Assert.Equal("Fire Token<color=#2f5> +2</color>", Field<TextMeshProUGUI>(token, "tokenTextIncome").text);
        token.OnPointerEnter(null);
        Engine.Step();
        Assert.Equal("<color=#00FF00>- Fire -</color>|Use it to level up a <color=#00FF00>Fire</color> hero.", TooltipTests.Shown().Single());
    }
}
