/*
 * Drives the hero-pool, skin-shop and quest-list screens through their public methods, then checks
 * the cells they build, the title counter, shop offers, PlayerPrefs keys, equipped skins and
 * coins. Screen gives each roster hero a pair of synergies and wires a HeroPool to a cell prefab
 * whose serialized fields point at named children. These fields are set inside the Build callback.
 * Each screen test turns its screen off and on again and steps once, then checks that the cell
 * count is unchanged after the rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PoolTests : World
{

    /// <summary>
    /// Makes a SynergyData on its own GameObject with only its Name field set.
    /// </summary>
    private static SynergyData Synergy(string name) => new GameObject(name).AddComponent<SynergyData>().SetField("Name", name);

    /// <summary>The hero-pool screen over a roster whose heroes carry the given synergies.</summary>
    private static HeroPool Screen(List<HeroDataRework> roster, params (SynergyData, SynergyData)[] synergies)
    {
        // Hero i gets pair i mod the pair count, so with two pairs, heroes 0, 2 and 4 take the
        // first pair and heroes 1 and 3 take the second.
        for (int i = 0; i < roster.Count; i++) roster[i].HeroSynergies = new List<SynergyData> { synergies[i % synergies.Length].Item1, synergies[i % synergies.Length].Item2 };
        Content.Tooltips();
        Content.Build<ShopSellerHeroes>("Shop");
        // The prefab holds a HeroCellPool child whose six images and two tooltips come from
        // same-named children, plus a Selectable.
        var cell = Engine.CreatePrefab("Cell", go => Content.Build<HeroCellPool>("Cell", c =>
        {
            foreach (string image in new[] { "icon", "bg", "selectedPointer", "selectedButton", "synergyIcon", "synergyIcon2" }) c.SetField(image, Content.Child<Image>(c, image));
            c.SetField("synergyTooltip", Content.Child<SynergyTooltip>(c, "tip")).SetField("synergyTooltip2", Content.Child<SynergyTooltip>(c, "tip2"));
            c.gameObject.AddComponent<Selectable>();
        }).transform.SetParent(go.transform, false));
        return Content.Build<HeroPool>("Hero Pool", pool =>
        {
            pool.gameObject.AddComponent<ConnectSelectables>();
            pool.SetField("heroCell", cell).SetField("scrollRect", Content.Child<ScrollRect>(pool, "Scroll")).SetField("cellsPanel", Content.Child<RectTransform>(pool, "Cells").gameObject)
                .SetField("continueButton", Content.Child<Button>(pool, "Continue"));
            // title is public, so it is set directly; the other fields go through SetField.
            pool.title = Content.Child<TextMeshProUGUI>(pool, "Title");
        });
    }

    [Fact]
    public void PoolListsTheHeroesBySynergyAndTogglesThemNeverBelowTheMinimum()
    {
        // From these assertions the roster is king, warrior, archer, mage, cleric, so mythic falls
        // on king, archer and cleric, and cold on warrior and mage.
        var (roster, _) = TitleScene();
        HeroDataManager.Instance.minimumHeroesInThePool = 4;
        var (cold, tough, mythic) = (Synergy("Cold"), Synergy("Tough"), Synergy("Mythic"));
        var pool = Screen(roster, (mythic, tough), (cold, tough));
        // Cells come grouped by first synergy: the two cold heroes first, then the three mythic
        // ones, each group in roster order.
        Assert.Equal(new[] { "warrior", "mage", "king", "archer", "cleric" }, pool.cells.Select(c => c.data.ID));
        // The counter reads selected over minimum: five of four.
        Assert.EndsWith("(5/4)", pool.title.text);

        pool.cells[0].Toggle();
        pool.cells[1].Toggle();
        // Toggling cell 0 drops the count to 4; toggling cell 1 would go below the minimum, so
        // cell 1 stays selected.
        Assert.Equal((false, true), (pool.cells[0].selected, pool.cells[1].selected));
        Assert.EndsWith("(4/4)", pool.title.text);
        // The shop's offers follow the pool: three remain, and the deselected warrior is not among
        // them.
        Assert.Equal(3, Object.FindObjectOfType<ShopSellerHeroes>().Offers.Count);
        Assert.DoesNotContain(pool.cells[0].data, Object.FindObjectOfType<ShopSellerHeroes>().Offers);
        var gold = SkinTests.Skin("archer", 1, 0, ("", Sprite.Blank("gold archer"), null));
        roster[2].GetComponent<SkinController>().Skins.Add(gold);
        SkinManager.EquipSkin(gold);
        // Archer is roster[2] but cells[3], and equipping its gold skin must swap that cell's icon
        // right away.
        Assert.Equal("gold archer", ((Image)Engine.GetField(pool.cells[3], "icon")).sprite.name);
        pool.gameObject.SetActive(false);
        // Disabling the screen writes the removal under the normal-mode key only, not the duel
        // one.
        Assert.True(PlayerPrefs.HasKey("removedHero" + pool.cells[0].data.ID));
        Assert.False(PlayerPrefs.HasKey("removedHeroDuel" + pool.cells[0].data.ID));
        pool.gameObject.SetActive(true);
        Engine.Step();
        // After re-enabling and one step there are still five cells and five panel children, and
        // the 4/4 selection is kept.
        Assert.Equal((5, 5), (pool.cells.Count, ((GameObject)Engine.GetField(pool, "cellsPanel")).transform.childCount));
        Assert.EndsWith("(4/4)", pool.title.text);
    }

    [Fact]
    public void RandomPicksSelectTheMinimumOrWholeSynergies()
    {
        var (roster, _) = TitleScene();
        HeroDataManager.Instance.minimumHeroesInThePool = 2;
        var (cold, tough, deep) = (Synergy("Cold"), Synergy("Tough"), Synergy("Deep"));
        var pool = Screen(roster, (cold, tough), (deep, tough));
        pool.RandomizePool();
        // With a minimum of 2, RandomizePool must select exactly two heroes.
        Assert.Equal(2, pool.cells.Count(c => c.selected));
        pool.RandomizeSynergyPool();
        var picked = pool.cells.Where(c => c.selected).Select(c => c.data.HeroSynergies[0]).Distinct().ToList();
        // RandomizeSynergyPool selects whole groups: a cell is selected exactly when its first
        // synergy was picked.
        Assert.All(pool.cells, c => Assert.Equal(picked.Contains(c.data.HeroSynergies[0]), c.selected));
        HeroDataManager.Instance.minimumHeroesInThePool = 9;
        // A minimum of 9 is more than the 5 heroes, so every group is taken and every cell ends up
        // selected.
        pool.RandomizeSynergyPool();
        Assert.All(pool.cells, c => Assert.True(c.selected));
    }

    [Fact]
    public void ALockedHeroTellsHowToUnlockIt()
    {
        var (roster, _) = TitleScene();
        var ninja = Content.Hero("ninja", "Ninja");
        HeroDataManager.Instance.lockedHeroes.Add(ninja);
        var pool = Screen(roster.Append(ninja).ToList(), (Synergy("Cold"), Synergy("Tough")));
        // The ninja is in both the screen's roster and lockedHeroes, so exactly one cell is
        // locked; it is hovered with a null event.
        pool.cells.Single(c => c.lockedHero).OnPointerEnter(null);
        Assert.Equal("This hero is locked|Complete challenges to unlock this hero.", TooltipTests.Shown().Single());
    }

    [Fact]
    public void SkinShopListsVisibleSkinsWithTheEquippedOneAndBuysEquipsAndUnequips()
    {
        var (roster, _) = TitleScene();
        Content.Tooltips();
        Content.Build<WickedAudio>("Audio");
        var skins = Enumerable.Range(0, 4).Select(i => ScriptableObject.CreateInstance<SkinData>()).ToList();
        // Four archer skins cost 50 each; index 3 is hidden, and index 2 is unlocked and equipped.
        for (int i = 0; i < 4; i++) { skins[i].Index = i; skins[i].HeroID = "archer"; skins[i].Cost = 50; }
        skins[3].Hide = true;
        roster[2].GetComponent<SkinController>().Skins = skins;
        skins[2].Unlocked = true;
        SkinManager.EquipSkin(skins[2]);
        var cell = Engine.CreatePrefab("Skin Cell", go => Content.Build<SkinCellPool>("Skin Cell", c =>
            c.SetField("skinImage", Content.Child<Image>(c, "Image")).SetField("equippedMark", Content.Child<Transform>(c, "Equipped").gameObject).SetField("selectedMark", Content.Child<Transform>(c, "Selected").gameObject)).transform.SetParent(go.transform, false))
            .GetComponentInChildren<SkinCellPool>(true);
        var buy = new GameObject("Buy");
        var shop = Content.Build<SkinPool>("Skins", p => p.SetField("skinCellRef", cell).SetField("cellsPanel", new GameObject("Cells")).SetField("skinName", new GameObject().AddComponent<TextMeshProUGUI>())
            .SetField("skinImage", new GameObject().AddComponent<Image>()).SetField("buyOption", buy).SetField("buyPriceDisplay", new GameObject().AddComponent<TextMeshProUGUI>())
            .SetField("equipOption", new GameObject("Equip")).SetField("unequipOption", new GameObject("Unequip")));
        var cells = Object.FindObjectsOfType<SkinCellPool>();
        // Only skins 1 and 2 get cells: 3 is hidden and 0 is not listed.
        Assert.Equal(new[] { 1, 2 }, cells.Select(c => c.SkinData.Index));
        Assert.True(((GameObject)Engine.GetField(cells[1], "equippedMark")).activeSelf);

        QuestManager.Coins = 10;
        shop.BuyButton();
        // With 10 coins, below the cost of 50, the purchase fails, skin 2 stays equipped and the
        // buy option stays shown.
        Assert.Equal((2, true), (SkinManager.GetHeroEquippedSkinIndex("archer"), buy.activeSelf));
        QuestManager.Coins = 60;
        shop.BuyButton();
        // With 60 coins the buy goes through for skin 1: 60 - 50 leaves 10, and index 1 becomes
        // the equipped skin.
        Assert.Equal((1, 10), (SkinManager.GetHeroEquippedSkinIndex("archer"), QuestManager.Coins));
        Assert.False(((GameObject)Engine.GetField(cells[1], "equippedMark")).activeSelf);
        shop.UnequipButton();
        // Unequipping falls back to index 0.
        Assert.Equal(0, SkinManager.GetHeroEquippedSkinIndex("archer"));
        shop.gameObject.SetActive(false);
        shop.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal(2, Object.FindObjectsOfType<SkinCellPool>().Length);
    }

    [Fact]
    public void QuestListShowsEachQuestsPromptRewardAndProgress()
    {
        Content.Build<AchievementManager>("achievements");
        // hunt stands at 1 of 4 with a reward of 30, and win is already at 1 of 1.
        var quest = QuestFactory.Create(new QuestSave { ID = "hunt", QuestType = QuestType.Elimination, TotalProgress = 4, CurrentProgress = 1, Reward = 30 });
        var done = QuestFactory.Create(new QuestSave { ID = "win", QuestType = QuestType.WinCon, TotalProgress = 1, CurrentProgress = 1 });
        QuestManager.ActiveQuests.AddRange(new[] { quest, done });
        var cell = Engine.CreatePrefab("Quest Cell", go => Content.Build<QuestDisplayCell>("Quest Cell", c =>
        {
            foreach (string text in new[] { "questPromptText", "rewardText", "progressCounterText" }) c.SetField(text, Content.Child<TextMeshProUGUI>(c, text));
            c.SetField("progressBar", Content.Child<Slider>(c, "Bar"));
        }).transform.SetParent(go.transform, false)).GetComponentInChildren<QuestDisplayCell>(true);
        var display = Content.Build<QuestDisplay>("Quests", d => d.SetField("displayCellRef", cell).SetField("cellsPanel", new GameObject("Panel")));
        // Cells are read in FindObjectsOfType order, which the test expects to match the
        // ActiveQuests order.
        var texts = Object.FindObjectsOfType<QuestDisplayCell>().Select(c => ((TMP_Text)Engine.GetField(c, "progressCounterText")).text).ToList();
        Assert.Equal("1/4", texts[0]);
        Assert.Contains("Complete", texts[1]);
        // The progress bar shows 1 / 4 = 0.25.
        Assert.Equal(0.25f, ((Slider)Engine.GetField(Object.FindObjectsOfType<QuestDisplayCell>()[0], "progressBar")).value);
        display.gameObject.SetActive(false);
        display.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal(2, Object.FindObjectsOfType<QuestDisplayCell>().Length);
    }
}
