/*
 * Plays whole duel rounds through the combat scene. Ready signs in with a roster from DuelContent
 * and sets duel mode and the turn. It pads the party to four slots, registers builders for the
 * combat, shop and title scenes, then loads combat. Each test steps the engine until a spawner,
 * scene name or value reaches the state it checks, and enemy parties for PvP rounds are seeded on
 * the duel server beforehand. DuelHistoryTests checks separately that match history survives a
 * save and restart and pages in the overlay.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DuelRunTests : DuelWorld
{
    /// <summary>
    /// Built per test instance, because tests change levels, items and attribute values on these
    /// heroes.
    /// </summary>
    private readonly List<HeroDataRework> roster = DuelContent.Roster();

    /// <summary>Signed in, with the party in place and the combat scene ready to load by name.</summary>
    private void Ready(int turn, params HeroDataRework[] party)
    {
        SignedIn(roster);
        Content.Build<LevelLoader>("LevelLoader");
        DuelProgressManager.SetGameMode(true);
        DuelProgressManager.CurrentTurn = turn;
        // A party of two becomes [h1, h2, null, null]; more than four heroes would make the array
        // length negative and throw.
        PartyData.Instance.HeroesRework = party.Concat(new HeroDataRework[4 - party.Length]).ToList();
        // Built once so that the combat builder reuses the same nana set each time the scene
        // loads.
        var nanas = DuelContent.Nanas();
        Engine.RegisterScene("Duel Combat", () => DuelContent.Combat(nanas));
        Engine.RegisterScene("Duel Shop", () => { });
        Engine.RegisterScene("Title", () => { });
        SceneManager.LoadScene("Duel Combat");
    }

    [Fact]
    public void PvpRoundSpawnsTheServersPartyWithItemsAndLevelsFightsAndRecordsTheResult()
    {
        roster[1].Level = 2;
        Ready(2, roster[1], roster[2]);
        // Added after Ready, yet the test expects it to count when the player's heroes spawn.
        roster[1].Items.Add(ItemManager.Instance.itemList.Single(i => i.Name == "War Banner"));
        var card = new DuelHeroCard { ID = "mage", Level = 2, Items = new List<string> { ItemManager.Instance.itemList.Single(i => i.Name == "Iron Sword").ID } };
        // The card stored under "back" lands in enemy slot 2 and carries the "back" tag.
        DuelServer.SeedParty(2, "rival" + Me, new JObject { { "back", card.Serialize() } });
        Assert.True(Engine.StepUntil(() => DuelSpawnerHub.GetDuelSpawner(false).GetSpawnedHeroAtPosition(2), 300));

        var mage = DuelSpawnerHub.GetDuelSpawner(false).GetSpawnedHeroAtPosition(2);
        var stats = mage.GetComponent<AttributeController>();
        Assert.True(Vector3.Distance(new Vector3(4.5f, 0), mage.transform.position) < 0.1f);
        Assert.Equal((2, -1f, 225f, 7f), (mage.Team, stats.GetAttribute("armor").Value, mage.GetComponent<Health>().MaxHealth, stats.GetAttribute("ad").Value));
        var player = DuelSpawnerHub.GetDuelSpawner(true);
        // Both player heroes carry 20 extra max health on top of these base values.
        Assert.Equal((375f + 20, 240f + 20), (player.GetSpawnedHeroAtPosition(0).GetComponent<Health>().MaxHealth, player.GetSpawnedHeroAtPosition(1).GetComponent<Health>().MaxHealth));
        Assert.Contains("back", mage.Tags);

        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == "Duel Shop", 20000));
        var match = DuelHistoryManager.GetFullRunHistory()[0];
        Assert.Equal((2, "mage"), (match.Round, match.EnemyHeroes[2].ID));
        // The turn advances to 3 either way; a win leaves 2 lives and a loss leaves 1.
        Assert.Equal(match.Victory ? (3, 2) : (3, 1), (DuelProgressManager.CurrentTurn, DuelProgressManager.CurrentLives));
    }

    [Fact]
    public void FinalRoundWonByAnEmptyEnemyEndsTheRunWithTheServer()
    {
        // No party is seeded for turn 10, so the enemy side is empty and the round is won. The run
        // then ends on the server and returns to Title with turn 1 and 2 lives.
        Ready(10, roster[1]);
        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == "Title", 1000));
        Assert.True((bool)DuelServer.Received.Last(r => r.call == "RunEnd" && (string)r.body["steamID"] == Me.ToString()).body["result"]);
        Assert.Equal((1, 2), (DuelProgressManager.CurrentTurn, DuelProgressManager.CurrentLives));
        Assert.True(DuelServerComs.RankingPointsServer > 0);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheRoundsHeroesMostDamageFirstGetOneXpEachRewardAndTwoOnAnEliteNode()
    {
        // The extra 100 dmg makes roster[3] top the MVP list ahead of roster[1].
        roster[3].GetComponent<AttributeController>().StartingValuesAdd(new AttKeyValue("dmg", new AttributeValue(100, 0)));
        Ready(1, roster[1], roster[3]);
        Content.Build<ProgressManager>("ProgressManager");
        var token = Content.Build<EndCombatToken>("EndCombatToken");
        Assert.True(Engine.StepUntil(() => ProgressManager.Instance.GetMVPList().Any(), 20000));
        var (a, b) = (roster[3], roster[1]);
        Assert.Equal(new[] { a, b }, ProgressManager.Instance.GetMVPList());

        // A normal node rewards only the top hero (1, 0); an Elite node rewards both, giving (2,
        // 1).
        token.RewardMVP();
        Assert.Equal((1, 0), (a.Tokens, b.Tokens));
        Probe.Make<CombatManager>(("Difficulty", CombatDifficulties.Elite));
        token.RewardMVP();
        Assert.Equal((2, 1), (a.Tokens, b.Tokens));
        a.Level = 3;
        Probe.Make<CombatManager>(("Difficulty", CombatDifficulties.Boss));
        // With Boss difficulty and true, b ends at level 2 with no tokens, while a, set to level
        // 3, keeps level 3 and 2 tokens.
        token.RewardMVP(true);
        Assert.Equal((3, 2, 2, 0), (a.Level, a.Tokens, b.Level, b.Tokens));
    }

    [Fact]
    public void TheRoundsLastKillIsInTheSaveThatTheNextScenesQuestsLoad()
    {
        Ready(1, roster[1]);
        Content.Build<QuestManager>("Quests");
        // Registering again replaces the empty shop builder from Ready, so the shop scene builds
        // its own QuestManager that loads quest state from the save.
        Engine.RegisterScene("Duel Shop", () => Content.Build<QuestManager>("Quests"));
        QuestManager.ActiveQuests.Add(QuestFactory.Create(new QuestSave { QuestType = QuestType.Elimination, TotalProgress = 3, ValidatorData = new List<QuestValidatorSave> { new QuestValidatorSave(0, new List<string> { "nana" }) } }));
        Assert.True(Engine.StepUntil(() => SceneManager.GetActiveScene().name == "Duel Shop", 20000));
        Engine.Step(3);
        // The quest needs 3 nana kills and reads 2 in the next scene.
        Assert.Equal(2, QuestManager.ActiveQuests.Single().CurrentProgress);
    }

    [Fact]
    public void NanaRoundSpawnsItsColumnsWithBonusesFromTheArenasZoneOrTheEvent()
    {
        Ready(4, roster[1]);
        Assert.True(Engine.StepUntil(() => DuelSpawnerHub.GetDuelSpawner(false).GetRegisteredEntities().Count > 0, 300));
        var nanas = DuelSpawnerHub.GetDuelSpawner(false).GetRegisteredEntities();
        // Turn 4 spawns 5 "mn" and 3 "rn" nanas.
        Assert.Equal((5, 3), (nanas.Count(n => n.name.StartsWith("Nana mn")), nanas.Count(n => n.name.StartsWith("Nana rn"))));
        var first = nanas[0].GetComponent<AttributeController>();
        Assert.Equal((105f, 7f, 1f, 3), (nanas[0].MaxHealth, first.GetAttribute("ad").Value, first.GetAttribute("armor").Value, nanas[0].GetComponent<EntityController>().Team));
        Assert.True(Vector3.Distance(new Vector3(2, 2), nanas[0].transform.position) < 0.1f);

        var ghost = Content.Unit("Ghost");
        foreach (string key in new[] { "mn", "rn" })
            CombatManager.Instance.StageNanas.Add(new CombatManager.StageNana { Zone = ZoneId.Halloween, Key = key, Prefab = ghost });
        EventSetter.Instance.DuelEvent = EventOptions.Halloween;
        DuelSpawnerHub.GetDuelSpawner(false).Spawn();
        Assert.Equal(8, nanas.Count(n => n.name.StartsWith("Ghost")));
    }

    [Fact]
    public void CountdownAndLoadingTextAndASlotsHeroTooltipOnHover()
    {
        Ready(4, roster[1]);
        Engine.Step(20);
        var loading = (TMP_Text)Engine.GetField(LoadingScreenController.Instance, "loadingText");
        var countdown = (TMP_Text)Engine.GetField(LoadingScreenController.Instance, "countdownText");
        Assert.StartsWith("Connecting", loading.text);
        // The loading text is hidden once the countdown reaches "2...", and 100 more steps reach
        // "Fight!".
        Assert.True(Engine.StepUntil(() => countdown.text == "2...", 300));
        Assert.False(loading.gameObject.activeSelf);
        Engine.Step(100);
        Assert.Equal("Fight!", countdown.text);

        var slot = Object.FindObjectsOfType<DuelHeroTooltips>().First(t => (int)Engine.GetField(t, "team") == 1 && (int)Engine.GetField(t, "index") == 0);
        // Toggling the object makes Unity call OnDisable and OnEnable on the tooltip after the
        // player's heroes have spawned.
        slot.gameObject.SetActive(false);
        slot.gameObject.SetActive(true);
        slot.OnPointerEnter(null);
        Assert.True(TooltipManager.TooltipActive);
        // Hovering slot 0 of team 1 binds the tooltip to the spawned hero's own
        // AttributeController.
        Assert.Same(DuelSpawnerHub.GetDuelSpawner(true).GetSpawnedHeroAtPosition(0).GetComponent<AttributeController>(), slot.GetAttributeController);
        slot.OnPointerExit(null);
        Assert.False(TooltipManager.TooltipActive);
    }

    [Fact]
    public void HoveringAnEmptySlotShowsAnEmptyTooltip()
    {
        Ready(4, roster[1]);
        Object.FindObjectOfType<DuelHeroTooltips>().OnPointerEnter(null);
        Assert.True(TooltipManager.TooltipActive);
        // A slot with no hero still opens a tooltip, holding one empty line.
        Assert.Equal(new[] { "" }, TooltipTests.Shown());
    }
}

public class DuelHistoryTests : World
{
    [Fact]
    public void HistoryIsSavedNewestFirstAndTheOverlayPagesThroughIt()
    {
        var (roster, _) = TitleScene();
        var history = Content.Build<DuelHistoryManager>("history");
        Engine.Step(3);
        for (int round = 1; round <= 4; round++)
        {
            DuelProgressManager.CurrentTurn = round;
            DuelPartyData.Instance.PlayerHeroes[0] = new DuelHeroCard { ID = "warrior", Level = 1 };
            history.RegisterParties();
            // Even rounds are wins, so rounds 2 and 4 get a crown.
            history.AddRun(round % 2 == 0);
        }
        WickedSaveManager.Instance.SaveAll();
        Restart();
        TitleScene();
        Content.Build<DuelHistoryManager>("history");
        Engine.Step(3);
        Content.Tooltips(("rare", Color.blue), ("unique", Color.red));
        // After reload the list is newest first: 4, 3, 2, 1.
        Assert.Equal(new[] { 4, 3, 2, 1 }, DuelHistoryManager.GetFullRunHistory().Select(m => m.Round));

        var overlay = DuelContent.History();
        Engine.Step();
        var slots = (Transform)Engine.GetField(overlay, "slotList");
        var first = slots.GetChild(0).GetComponent<MatchSlotController>();
        // The first overlay page holds 3 matches, and round 4, a win, shows its crown; the next
        // page holds only round 1.
        Assert.Equal((3, true), (slots.childCount, first.CrownImage.gameObject.activeSelf));
        Assert.Contains(" 4<", first.RoundText.text);
        // Dates appear as unpadded UTC day/month/year.
        Assert.Equal($"{System.DateTime.UtcNow.Day}/{System.DateTime.UtcNow.Month}/{System.DateTime.UtcNow.Year}", first.DateText.text);
        overlay.NextPage();
        Engine.Step();
        Assert.Equal(1, slots.childCount);
        Assert.Contains(" 1<", slots.GetChild(0).GetComponent<MatchSlotController>().RoundText.text);
    }
}
