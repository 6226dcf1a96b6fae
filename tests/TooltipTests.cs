/*
 * Drives the tooltip manager through each of its set-up paths (a hero's column order, generated
 * columns, basic items, synergies and tokens, reroll cost, a plain trigger and panel placement)
 * and checks the text each cell shows. Each test first builds a camera and the tooltip content,
 * then calls one TooltipManager entry point. It then steps the engine once so the cells exist, and
 * reads them back through Shown, which joins a cell's non-empty texts with "|". Preset and Column
 * attach presets and column setups to the hero's own game object, so the hero carries its own
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TooltipTests : World
{
    /// <summary>The texts the tooltip shows, a line a cell.</summary>
    public static List<string> Shown() => TooltipManager.Instance.listBase.GetComponentsInChildren<TooltipCell>()
        .Select(c => string.Join("|", c.GetComponentsInChildren<TMP_Text>().Select(t => t.text).Where(t => t != ""))).ToList();

    /// <summary>
    /// Adds the preset, sets its type and lets the caller fill the type-specific fields; it returns
    /// the preset so it can go straight into Column.
    /// </summary>
    private static T Preset<T>(GameObject go, TooltipType type, Action<T> set) where T : TooltipPreset
    {
        var preset = go.AddComponent<T>();
        preset.Preset = type;
        set(preset);
        return preset;
    }

    /// <summary>
    /// Presets keep the order given, and the first test relies on that order for the cell order.
    /// </summary>
    private static TooltipColumnSetup Column(GameObject go, params TooltipPreset[] presets)
    {
        var column = go.AddComponent<TooltipColumnSetup>();
        column.Presets.AddRange(presets);
        return column;
    }

    [Fact]
    public void HeroTooltipFollowsItsColumnOrderWithDuelExtrasInDuelMode()
    {
        Content.Camera();
        Content.Tooltips();
        var mage = Content.Hero("mage", "Mage", ("hp", 150), ("ap", 20));
        var go = mage.gameObject;
        // Cells follow column order and then preset order within a column, so cells 0 to 3 are
        // expected to be hero, fireball, meteor and familiar.
        var order = go.AddComponent<TooltipColumnOrder>();
        order.List.Add(Column(go, Preset<TooltipPreset>(go, TooltipType.hero, p => { }), Preset<TooltipPresetSkill>(go, TooltipType.skill, p => p.Title = "fireball")));
        order.List.Add(Column(go, Preset<TooltipPresetSkill>(go, TooltipType.skillLocked, p => p.Title = "meteor"), Preset<TooltipPresetPet>(go, TooltipType.pet, p => (p.PetName, p.UnlocksAtLevel) = ("familiar", 3))));

        TooltipManager.Instance.SetHeroRework(mage);
        Engine.Step();
        var cells = Shown();
        // The hero cell joins name, level, description, the shift hint and a stat line built from
        // the hero's hp 150 and ap 20.
        Assert.Equal("Mage|Lvl 1|Casts for 20 damage.|(Hold Shift)|<sprite=4>150 <sprite=25>20", cells[0]);
        // The tier row shows the first value white and the other two gray.
        Assert.Equal("Fireball|4s|Deals 20 damage, then (<color=#FFFFFF>10</color>/<color=#808080>20</color>/<color=#808080>30</color>) burn.", cells[1]);
        // The locked skill gets the level-3 prefix while the hero is still level 1.
        Assert.Equal("<sprite=10> Lvl 3 - Meteor|Falls on the farthest enemy.", cells[2]);
        Assert.Equal("Familiar|A pet with 150 health.|<sprite=4>150 <sprite=25>20", cells[3]);
        // Index 1 is the pet among the TooltipCellHero cells; its text is expected gray because
        // the pet unlocks at level 3.
        var pet = TooltipManager.Instance.listBase.GetComponentsInChildren<TooltipCellHero>()[1];
        Assert.Equal(Color.gray, pet.GetComponentInChildren<TMP_Text>().color);

        // The duel extras add 5 ap, so in duel mode both descriptions read 25 damage, and
        // fireball's text switches to its duel wording.
        go.AddComponent<DuelExtraAttributes>().SetField("attKeyValues", new List<AttKeyValue> { new AttKeyValue("ap", new AttributeValue(5)) });
        DuelProgressManager.SetGameMode(true);
        TooltipManager.Instance.SetHeroRework(mage);
        Engine.Step();
        Assert.Equal(new[] { "Casts for 25 damage.", "Deals 25 damage twice." }, Shown().Take(2).Select(c => c.Split('|')[2]));
        // The extra ap changes only the shown text, and the unit's own ap attribute stays 20.
        Assert.Equal(20, mage.GetComponent<AttributeController>().GetAttribute("ap").Value);
    }

    [Fact]
    public void GeneratedColumnsFillBasicCellsAndUnlockTheSkillAtLevelTwo()
    {
        Content.Camera();
        Content.Tooltips();
        var unit = Content.Spawn(Content.Unit("Unit", ("hp", 80)), 1, Vector2.zero).GetComponent<AttributeController>();
        // Each inner list becomes one column; the string key "shopInfo" yields the Shop cell,
        // which takes its 80 health from the unit.
        var order = TooltipManager.GenerateColumnSetUp(new List<List<TooltipManager.TooltipTypeKey>>
        {
            new() { new TooltipManager.TooltipTypeKey("shopInfo"), new TooltipManager.TooltipTypeKey(TooltipType.skillLocked, "meteor") },
            new() { new TooltipManager.TooltipTypeKey(TooltipType.hero, "ignored") },
        });

        // At level 2 the meteor cell is expected without a level prefix.
        unit.SetLevel(2);
        TooltipManager.Instance.SetUpWithPreset(order, unit);
        Engine.Step();
        Assert.Equal(new[] { "Shop|Units have 80 health.", "Meteor|Falls on the farthest enemy." }, Shown());
        // Only two cells exist, so the hero key in the second column adds none here.
        Assert.Equal(2, TooltipManager.Instance.listBase.transform.childCount);

        // Rerunning the same order after the level change rebuilds the cells, and the meteor cell
        // now starts with the level-3 prefix.
        unit.SetLevel(3);
        TooltipManager.Instance.SetUpWithPreset(order, unit);
        Engine.Step();
        Assert.StartsWith("<sprite=10> Lvl 3 - Meteor", Shown()[1]);
    }

    [Fact]
    public void BasicItemExplainsEachStatAndShiftShowsTheExtendedText()
    {
        Content.Camera();
        Content.Tooltips();
        var sword = Content.Items().Single(i => i.Name == "Iron Sword");
        // A basic item adds one explaining cell per stat; the sword has one stat, so Shown returns
        // two cells.
        sword.IsBasic = true;

        TooltipManager.Instance.SetUpTooltipItem(sword, "Iron Sword", "", "A plain blade.", "", null);
        Engine.Step();
        Assert.Equal(new[] { "Iron Sword|Basic item|A plain blade.|<sprite=0>+10", "Strength|Adds damage. (Shift)" }, Shown());

        // Holding Shift swaps the stat's short text for its extended text, and releasing it
        // restores the short one; each state is read after a step.
        var shift = InputManager.PlayerControls.ShopActions.Shift;
        shift.Press();
        Engine.Step();
        Assert.Equal("Strength|Adds damage to every attack.", Shown()[1]);
        shift.Release();
        Engine.Step();
        Assert.Equal("Strength|Adds damage. (Shift)", Shown()[1]);
    }

    [Fact]
    public void AnItemTooltipWithNoItemShowsItsTextsInDuelMode()
    {
        Content.Camera();
        Content.Tooltips();
        DuelProgressManager.SetGameMode(true);
        // With no item, only the passed texts appear, and the null arguments add no lines.
        TooltipManager.Instance.SetUpTooltipItem(null, "This hero is locked", null, null, "Unlock it.", null);
        Engine.Step();
        Assert.Equal("This hero is locked|Unlock it.", Shown().Single());
    }

    [Fact]
    public void SynergyHighlightsItsTierAndTokensShowTheirCount()
    {
        Content.Camera();
        Content.Tooltips();
        // The red given here is what appears as #FF0000 in the name and in the active tier.
        var fire = Probe.Make<SynergyData>(("Name", "fire"), ("Color", Color.red));

        // With 0 heroes every tier value is gray; with 2, the middle value 4 takes the synergy's
        // color.
        TooltipManager.Instance.SetUpSynergy(fire, 0);
        Engine.Step();
        Assert.Equal("<color=#FF0000>Fire</color>|0 heroes|Burn for (<color=#808080>2</color>/<color=#808080>4</color>/<color=#808080>6</color>).|(Hold Shift)", Shown().Single());
        TooltipManager.Instance.SetUpSynergy(fire, 2);
        Engine.Step();
        Assert.Contains("(<color=#808080>2</color>/<color=#FF0000>4</color>/<color=#808080>6</color>)", Shown().Single());

        // The token cell prefixes its count of 3 to the colored synergy name.
        TooltipManager.Instance.SetUpToken(Probe.Make<TokenDisplay>(("Count", 3), ("Synergy", fire)));
        Engine.Step();
        Assert.Equal("3x<color=#FF0000>Fire</color>|Drag to a hero to level it up!", Shown().Single());
    }

    [Fact]
    public void RerollCostAndPlainTriggerTooltipsUntilEnd()
    {
        Content.Camera();
        Content.Tooltips();
        // The shown title is "Reroll", not the passed string, followed by the cost line.
        TooltipManager.Instance.SetUpRerollCost("Reroll Cost", 3);
        Engine.Step();
        Assert.Equal("Reroll|Costs 3 gold", Shown().Single());

        // The flavor text holds a literal backslash-n, which is shown as a real newline.
        var trigger = Probe.Make<SimpleTooltipTrigger>(("TextMain", "Hint"), ("Color", Color.red), ("TextBody", "Body"), ("TextFlavor", "a\\nb"));
        trigger.OnPointerEnter(null);
        Engine.Step();
        Assert.Equal("<color=#FF0000>Hint</color>|Body|a\nb", Shown().Single());

        var canvasGroup = TooltipManager.Instance.listBase.GetComponent<CanvasGroup>();
        // Leaving clears the active flag, drops the alpha to 0 and removes every cell; entering
        // again starts at alpha 0.2 after one step.
        trigger.OnPointerExit(null);
        Engine.Step();
        Assert.Equal((false, 0f), (TooltipManager.TooltipActive, canvasGroup.alpha));
        Assert.Empty(Shown());
        trigger.OnPointerEnter(null);
        Engine.Step();
        Assert.Equal(0.2f, canvasGroup.alpha, 4);
    }

    [Fact]
    public void PanelFollowsTheCornerTheMouseOrTheController()
    {
        Content.Camera();
        var tooltip = Content.Tooltips();
        // The panel placed by each input mode is moveContainer's RectTransform.
        var panel = (RectTransform)tooltip.moveContainer.transform;
        tooltip.SetUp("Title", "", "", "");
        Engine.Step();
        // With no corner, mouse or controller input, the panel pivots on its top-left corner at
        // (-8.89, 5), and cells are 259 wide.
        Assert.True(panel.pivot == new Vector2(0, 1) && panel.position == new Vector3(-8.888889f, 5, 0));
        Assert.Equal(259f, tooltip.listBase.GetComponentInChildren<TooltipCell>().GetComponent<RectTransform>().sizeDelta.x);
        // A ScaledCornerController moves the panel to its x and y, and z is dropped to 0.
        Content.Build<ScaledCornerController>("Corner").transform.position = new Vector3(-7, 4, -10);
        Engine.Step();
        Assert.True(panel.position == new Vector3(-7, 4, 0));

        PlayerPrefs.SetInt(PauseGenericToogleOption.TooltipSizeExtraPref, 0);
        InputManager.IsMouseActive = true;
        // With the mouse active at (1440, 810), the pivot becomes (1, 0.75) and the panel sits at
        // (3.94, 2.5).
        Input.mousePosition = new Vector3(1440, 810);
        Engine.Step();
        Assert.True(panel.pivot == new Vector2(1, 0.75f) && panel.position == new Vector3(3.944444f, 2.5f, 0));

        InputManager.IsMouseActive = false;
        // In controller mode the point (-2, 1, 3) places the panel at (-1.5, 1, 0) with pivot (0,
        // 0.6).
        TooltipManager.SetControllerPosition(new Vector3(-2, 1, 3));
        Engine.Step();
        Assert.True(panel.pivot == new Vector2(0, 0.6f) && panel.position == new Vector3(-1.5f, 1, 0));
    }
}
