/*
 * Covers run-level state: DuelProgressManager turns, lives and game mode, the reset that empties a
 * run, and party cards built from the party or loaded from JSON. It also covers item text parsing,
 * equipping, refining and random draws, and the hero roster across unlocks, removals and modes.
 * Most tests start from TitleScene, which returns the roster and the item list. From the
 * assertions, roster[0] to roster[4] are king, warrior, archer, mage and cleric. Save tests call
 * SaveAll, then Restart, then load again before checking.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class DuelProgressTests : World
{
    [Fact]
    public void TurnsAndLivesAdvanceThroughVictoriesAndDefeats()
    {
        TitleScene();
        var progress = DuelProgressManager.Instance;

        // Turn 1 is not the last turn, so the victory returns false; the following defeat still
        // leaves the run Alive.
        Assert.False(progress.TurnVictory());
        Assert.Equal(DuelProgressManager.LossTypes.Alive, progress.TurnDefeat());
        // The victory and the defeat together advance from turn 1 to 3, and the defeat costs a
        // life, leaving 1.
        Assert.Equal((3, 1), (DuelProgressManager.CurrentTurn, DuelProgressManager.CurrentLives));
        Assert.Equal(DuelProgressManager.LossTypes.Dead, progress.TurnDefeat());
        // Losing the last life is Dead and restarts the run at turn 1 with 2 lives.
        Assert.Equal((1, 2), (DuelProgressManager.CurrentTurn, DuelProgressManager.CurrentLives));

        DuelProgressManager.CurrentTurn = DuelProgressManager.MaxTurns;
        // A defeat on MaxTurns is DeadFinal, while a victory there returns true and resets the
        // turn to 1.
        Assert.Equal(DuelProgressManager.LossTypes.DeadFinal, progress.TurnDefeat());
        DuelProgressManager.CurrentTurn = DuelProgressManager.MaxTurns;
        Assert.True(progress.TurnVictory());
        Assert.Equal(1, DuelProgressManager.CurrentTurn);
    }

    [Fact]
    public void GameModeChangeIsRaisedOnlyWhenTheModeChanges()
    {
        var changes = new List<bool>();
        DuelProgressManager.OnGameModeChange += changes.Add;
        DuelProgressManager.SetGameMode(true);
        DuelProgressManager.SetGameMode(true);
        DuelProgressManager.SetGameMode(false);
        // Setting the same mode twice raises one event, so three calls give two.
        Assert.Equal(new[] { true, false }, changes);
        Assert.False(IsCreativeModeAux.IsCreativeMode);
    }

    [Fact]
    public void ResetRunEmptiesPartyBagShopAndPartyItems()
    {
        var (roster, items) = TitleScene();
        PartyData.Instance.HeroesRework[0] = roster[1];
        ItemManager.Instance.PutItemInBag(items[0]);
        ShopData.Instance.Gold = 1;
        ItemManager.Instance.RegisterPartyAttributeItem("hp", new AttributeValue(20, 0));

        new GameObject("reset").AddComponent<DuelRunReseter>();
        Engine.Step();

        Assert.All(PartyData.Instance.HeroesRework, Assert.Null);
        Assert.All(BagData.Instance.BagItems, Assert.Null);
        // Gold comes back as 10, not 0, after the reseter's first step.
        Assert.Equal(10, ShopData.Instance.Gold);
        Assert.Empty(ItemManager.Instance.GetPartyAttributeValues());
    }

    [Fact]
    public void ProgressIsSavedAndLoadedOnTheNextStart()
    {
        TitleScene();
        DuelProgressManager.Instance.TurnVictory();
        DuelProgressManager.Instance.TurnDefeat();
        WickedSaveManager.Instance.SaveAll();

        Restart();
        // Restart alone resets CurrentTurn to 1; TitleScene's load brings back turn 3 and 1 life.
        Assert.Equal(1, DuelProgressManager.CurrentTurn);
        TitleScene();
        Assert.Equal((3, 1), (DuelProgressManager.CurrentTurn, DuelProgressManager.CurrentLives));
    }
}

public class DuelPartyTests : World
{
    [Fact]
    public void PlayerCardsAreMadeFromTheParty()
    {
        var (roster, items) = TitleScene();
        roster[1].Level = 2;
        roster[1].Items = new List<ItemData> { items[0], null };
        // Slot 2 holds the level-2 warrior with one item and one null entry.
        PartyData.Instance.HeroesRework[2] = roster[1];

        new GameObject("button").AddComponent<DuelLoadPartyCards>().Activate();

        var cards = DuelPartyData.Instance.PlayerHeroes;
        // Only filled party slots become cards, and the card keeps only the ID of the real item.
        Assert.Equal(new[] { false, false, true, false }, cards.Select(c => c != null));
        Assert.Equal(("warrior", 2, items[0].ID), (cards[2].ID, cards[2].Level, cards[2].Items.Single()));
    }

    [Fact]
    public void EnemyPartyLoadsFromServerDataWithHandicaps()
    {
        TitleScene();
        var loaded = 0;
        DuelPartyData.Instance.OnEnemyLoad += () => loaded++;
        DuelProgressManager.CurrentTurn = 3;
        var card = new JObject { { "id", "mage" }, { "level", 3 }, { "xp", 1 }, { "items", new JArray("2") }, { "skin", 1 } };
        // At turn 3 with a second argument of 1, the card under back lands in slot 2 and comes
        // with handicaps of -3 flat armor and -55 mult cdr.
        DuelPartyData.Instance.LoadEnemyParty(new JObject { { "back", card }, { "playerId", "77" } }, 1);

        var party = DuelPartyData.Instance;
        Assert.Equal(new[] { null, null, "mage", null }, party.EnemyHeroes.Select(c => c?.ID));
        Assert.Equal(("77", 1), (party.EnemyID, loaded));
        Assert.Equal(-3f, party.EnemyPartyStats.Where(s => s.Key == "armor").Sum(s => s.Value.Flat));
        Assert.Equal(-55f, party.EnemyPartyStats.Where(s => s.Key == "cdr").Sum(s => s.Value.Mult));

        DuelProgressManager.CurrentTurn = 10;
        party.LoadEnemyParty(new JObject { { "front", card } }, 3);
        // At turn 10 with 3, no handicap stats remain.
        Assert.Empty(party.EnemyPartyStats);
        party.LoadEnemyParty(new JObject(), 3);
        Assert.Equal(4, party.EnemyHeroes.Count(c => c == null));
        // Three loads counted only two OnEnemyLoad events, so not every load raises it.
        Assert.Equal(2, loaded);
    }

    [Fact]
    public void HeroCardRoundTripsThroughJson()
    {
        var card = new DuelHeroCard { ID = "archer", Level = 2, XP = 5, Skin = 1, Items = new List<string> { "0", "3" } };
        card.Meta.Add("bioMut", 2);
        var back = new DuelHeroCard(JToken.Parse(card.Serialize().ToString()));
        // Serialize, parse and serialize again must give the same JSON, Meta entry included.
        Assert.Equal(card.Serialize().ToString(), back.Serialize().ToString());
    }
}

public class ItemTests : World
{
    /// <summary>
    /// Finds an item by display name; Single throws when none or several match.
    /// </summary>
    private static ItemData Item(List<ItemData> items, string name) => items.Single(i => i.Name == name);

    [Fact]
    public void ItemTextParsesSoloPartyRestrictedAndPercentLines()
    {
        var (_, items) = TitleScene();
        var banner = Item(items, "War Banner");
        Assert.Equal(("rare", 5), (banner.Rarity, banner.Cost));
        // The banner's first effect is 20 flat hp for the party; its second is restricted to tank
        // heroes.
        Assert.Equal((ItemGroupType.Party, "hp", 20f), (banner.itemEffects[0].Group, banner.itemEffects[0].Attribute.Key, banner.itemEffects[0].Attribute.Value.Flat));
        Assert.Equal(new[] { "tank" }, banner.itemEffects[1].Restrictions);
        Assert.Equal(15f, Item(items, "Arcane Orb").itemEffects.Single().Attribute.Value.Mult);

        var parsed = new GameObject("item").AddComponent<ItemData>();
        // Lines are split on CRLF into key:value pairs plus a bare basic flag, and the trailing !
        // is dropped from the description.
        parsed.LoadData("description:Hits hard.!\r\nlocked:true\r\nbasic");
        Assert.Equal(("Hits hard.", true, true), (parsed.DescriptionText, parsed.Locked, parsed.IsBasic));
    }

    [Fact]
    public void EquipAddsSoloEffectsToTheHeroAndPartyEffectsToTheParty()
    {
        var (roster, items) = TitleScene();
        var warrior = Object.Instantiate(roster[1].gameObject).GetComponent<EntityController>();
        var attributes = warrior.GetComponent<AttributeController>();

        Item(items, "Iron Sword").EquipItem(warrior);
        Item(items, "War Banner").EquipItem(warrior);
        Assert.Equal(22f, attributes.GetAttribute("ad").Value);
        Assert.Equal(2f, attributes.GetAttribute("armor").Value);
        Assert.Equal(20f, ItemManager.Instance.GetPartyAttributeValue("hp").Flat);

        warrior.Tags.Add("tank");
        Item(items, "War Banner").EquipItem(warrior);
        // Equipping the banner again once the warrior has the tank tag raises armor from 2 to 4.
        Assert.Equal(4f, attributes.GetAttribute("armor").Value);
        ItemManager.Instance.ReceivePartyItems(warrior, 0.5f);
        // The expected 270 is 250 plus 20 hp from the party values.
        Assert.Equal(250f + 20f, attributes.GetAttribute("hp").Value);

        Item(items, "Iron Sword").EquipItem(warrior, true);
        Item(items, "War Banner").EquipItem(warrior, true);
        Item(items, "War Banner").EquipItem(warrior, true);
        // Passing true unequips: ad falls from 22 to 12, so the sword gave 10, and the two banner
        // removals clear the party values.
        Assert.Equal(12f, attributes.GetAttribute("ad").Value);
        Assert.Empty(ItemManager.Instance.GetPartyAttributeValues());
    }

    [Fact]
    public void PartyItemStatsAreCollectedFromTheHeroesItems()
    {
        var (roster, items) = TitleScene();
        roster[2].Items = new List<ItemData> { Item(items, "Dragon Heart"), Item(items, "War Banner") };
        PartyData.Instance.HeroesRework[0] = roster[2];
        ItemManager.Instance.LoadPartyItems();
        var party = ItemManager.Instance.GetPartyAttributeValues();
        // From party slot 0, Dragon Heart gives 5 mult ad and the banner 20 flat hp.
        Assert.Equal((5f, 20f), (party["ad"].Mult, party["hp"].Flat));
    }

    [Fact]
    public void RandomDrawsFollowRarityAndProgress()
    {
        var (_, items) = TitleScene();
        var manager = ItemManager.Instance;
        Assert.Equal("Arcane Orb", manager.GetRandomOfTier("epic").Name);
        Assert.Null(manager.GetRandomOfTier("unique"));
        // Arcane Orb is the only epic, so excluding it leaves nothing to return.
        Assert.Null(manager.GetRandomOfTier("epic", new List<ItemData> { Item(items, "Arcane Orb") }));
        Assert.Equal("Dragon Heart", manager.GetRandomCustomChance(new[] { 0, 100 }).Name);

        DuelProgressManager.SetGameMode(true);
        // In duel mode at turn 1 every one of 20 draws is Iron Sword.
        Assert.All(Enumerable.Range(0, 20), _ => Assert.Equal("Iron Sword", manager.GetRandomItem().Name));
        DuelProgressManager.CurrentTurn = 10;
        var drawn = Enumerable.Range(0, 200).Select(_ => manager.GetRandomItem().Rarity).Distinct().OrderBy(r => r);
        // At turn 10, 200 draws reach all four rarities.
        Assert.Equal(new[] { "common", "epic", "legendary", "rare" }, drawn);
    }

    [Fact]
    public void UnlockingByIdSkipsRemovedItems()
    {
        var items = Content.Items();
        Item(items, "War Banner").Removed = true;
        Item(items, "Iron Sword").Locked = true;
        Content.Managers(Content.Roster(), items);
        ItemManager.Instance.UnlockItem(Item(items, "Iron Sword").ID);
        // Unlocking the sword by ID must work even though a removed item is in the list.
        Assert.False(ItemManager.Instance.IsItemLocked(Item(items, "Iron Sword")));
    }

    [Fact]
    public void BansAndFavouritesAreKeptPerGameMode()
    {
        var (_, items) = TitleScene();
        var manager = ItemManager.Instance;
        manager.removedItems.Add(Item(items, "Iron Sword"));
        manager.favoritedItems.Add(Item(items, "Arcane Orb"));
        manager.SaveItemPoolStatus();

        DuelProgressManager.SetGameMode(true);
        // Bans and favourites saved in normal mode do not show in duel mode, and they return on
        // switching back.
        Assert.Empty(manager.removedItems);
        Assert.Empty(manager.favoritedItems);

        DuelProgressManager.SetGameMode(false);
        Assert.Equal("Iron Sword", manager.removedItems.Single().Name);
        Assert.Equal("Arcane Orb", manager.GetRandomOfTierUsingFavorites("epic").Name);
        // With the sword banned, the common tier is empty.
        Assert.Null(manager.GetRandomOfTier("common"));
    }

    [Fact]
    public void RefineRaisesTheLevelAndASavedLevelIsReplayedOnLoad()
    {
        var (roster, items) = TitleScene();
        var sword = Item(items, "Iron Sword");
        // Each refine level adds +5 flat ad.
        sword.GetComponent<RefineController>().upgradeValues.Add(new ItemAux { Group = ItemGroupType.Solo, Attribute = new AttKeyValue("ad", new AttributeValue(5, 0)) });
        var warrior = Object.Instantiate(roster[1].gameObject).GetComponent<EntityController>();

        var live = Object.Instantiate(sword);
        Engine.Step();
        live.EquipItem(warrior);
        live.GetComponent<RefineController>().RefineAndReequip(warrior);
        live.GetComponent<RefineController>().RefineItem();
        // After both refine calls the level is 1, and ad is 27: the 22 from the first equip plus
        // one 5-point upgrade.
        Assert.Equal((1, 27f), (live.Refine, warrior.GetComponent<AttributeController>().GetAttribute("ad").Value));
        Assert.Equal(1f, live.GetComponent<AttributeController>().GetAttribute("refine").Value);

        sword.GetComponent<AttributeController>().StartingValuesAdd(new AttKeyValue("refine", new AttributeValue(2, 0)));
        var loaded = Object.Instantiate(sword);
        Engine.Step();
        // A starting refine of 2 makes the new copy apply two upgrades on load, 10 + 2 × 5 = 20,
        // while the template stays at 10.
        Assert.Equal((2, 20f), (loaded.Refine, loaded.itemEffects[0].Attribute.Value.Flat));
        Assert.Equal(10f, sword.itemEffects[0].Attribute.Value.Flat);
    }
}

public class HeroRosterTests : World
{
    [Fact]
    public void RosterFollowsUnlocksRemovalsAndGameMode()
    {
        var roster = Content.Roster();
        var locked = Content.Hero("ninja", "Ninja");
        Content.Build<AchievementManager>("Achievements", a => a.AchievementsDataList.Add(new AchievementData()));
        Content.Managers(roster, Content.Items());
        var manager = HeroDataManager.Instance;
        manager.unlockableHeroes.Add(new UnlockableHero { Hero = locked, AchievementIndex = 0 });
        manager.minimumHeroesInThePool = 3;
        Engine.Step(5);
        Assert.Contains(locked, manager.lockedHeroes);
        // The ninja unlocks through achievement 0, whose progress is still 0, so it is locked and
        // not offered.
        Assert.DoesNotContain(locked, manager.possibleHeroes);

        AchievementManager.Instance.AchievementsDataList[0].Progress = 1;
        manager.removedHeroesPool = roster.Skip(1).Take(3).ToList();
        manager.SaveRemovedHeroes();
        manager.CheckUnlockedHeroes();
        // With progress 1 the ninja unlocks, and with warrior, archer and mage removed the pool is
        // king, cleric and ninja.
        Assert.Equal(new[] { "king", "cleric", "ninja" }, manager.possibleHeroes.Select(h => h.ID));
        manager.CheckUnlockedHeroes();
        // A second check does not add the ninja twice.
        Assert.Equal(roster.Append(locked), manager.UnlockedHeroes);

        DuelProgressManager.SetGameMode(true);
        // Duel mode ignores the normal removals and offers warrior, archer, mage and cleric,
        // without the king or the ninja.
        Assert.Equal(new[] { "warrior", "archer", "mage", "cleric" }, manager.possibleHeroes.Select(h => h.ID));
        AchievementManager.Instance.AchievementsDataList[0].Progress = 0;
        DuelProgressManager.SetGameMode(false);
        // Clearing the progress and returning to normal mode drops the ninja from UnlockedHeroes
        // again.
        Assert.Equal(roster, manager.UnlockedHeroes);
    }

    [Fact]
    public void ARemovedZoneHeroStaysOfferedInItsZone()
    {
        var roster = Content.Roster();
        Content.Build<AchievementManager>("Achievements", a => a.AchievementsDataList.Add(new AchievementData()));
        Content.Managers(roster, Content.Items());
        var manager = HeroDataManager.Instance;
        manager.unlockableHeroes.Add(new UnlockableHero { Hero = Content.Hero("ninja", "Ninja"), AchievementIndex = 0 });
        manager.unlockableHeroes.Add(new UnlockableHero { Hero = roster[3], ZoneTarget = ZoneId.Forest, IsThirdHero = false, AchievementIndex = 0 });
        manager.minimumHeroesInThePool = 3;
        MapGlobalInfo.zone = ZoneId.Forest;
        Engine.Step(5);

        manager.removedHeroesPool = roster.Skip(3).ToList();
        manager.SaveRemovedHeroes();
        manager.CheckUnlockedHeroes();
        // The mage is a Forest zone hero and the zone is Forest, so it stays offered although
        // removed; only the cleric drops out.
        Assert.Equal(new[] { "king", "warrior", "archer", "mage" }, manager.possibleHeroes.Select(h => h.ID));
    }

    [Fact]
    public void RunHeroPoolIsSavedAndLoaded()
    {
        TitleScene();
        var manager = HeroDataManager.Instance;
        manager.LoadRunHeroes();
        Assert.Equal(5, manager.RunHeroPool.Count);
        var pool = new List<string>(manager.RunHeroPool);
        WickedSaveManager.Instance.SaveAll();

        Restart();
        TitleScene();
        HeroDataManager.Instance.LoadRunHeroes();
        // The reload must give the same five IDs in the same order.
        Assert.Equal(pool, HeroDataManager.Instance.RunHeroPool);
        DuelProgressManager.SetGameMode(true);
        HeroDataManager.Instance.LoadRunHeroes();
        // In duel mode the run pool leaves out the king.
        Assert.DoesNotContain("king", HeroDataManager.Instance.RunHeroPool);
    }
}
