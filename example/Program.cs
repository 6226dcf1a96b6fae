// The host: builds the scenes the engine would load, sets their serialized fields, presses what a player presses and runs frames, printing what the scripts log.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a whole duel run headlessly. It starts the server, registers a builder for each scene,
/// loads the title and seeds another player's parties. Then it presses Duel, signs the terms, buys
/// a party and plays rounds until the turns run out or the title comes back. Scene builders write
/// the current menu and continue buttons into captured locals, and Main reads them after each load.
/// The exit code is 0 only when the engine recorded no exceptions.
/// </summary>
public static class Program
{
    public static int Main()
    {
        string server = DuelServer.Start();
        SteamAPI.Start(76561198000000001, "Player One");
        var roster = DuelContent.Roster();
        var items = Content.Items();
        var nanas = DuelContent.Nanas();
        DuelMainMenuButton duelButton = null;
        DuelLogInContinue continueButton = null;
        Engine.RegisterScene("Title", () =>
        {
            // The managers persist across scenes, so they are built only on the first title load.
            // Returning to the title after the run does not duplicate them.
            if (!WickedSaveManager.Instance)
            {
                Content.Managers(roster, items);
                Content.DuelOnline(server);
            }
            duelButton = Content.DuelMenu();
        });
        Engine.RegisterScene("Duel First", () => continueButton = Content.DuelScreen(true));
        Engine.RegisterScene("Duel Shop", () => continueButton = Content.DuelScreen(false));
        Engine.RegisterScene("Duel Combat", () => Watch(DuelContent.Combat(nanas)));
        // A static event, subscribed once here. Each round's spawner events are subscribed again
        // in Watch, because every combat scene builds new spawners.
        CombatSpawner.OnGameEnd += won => Debug.Log($"   result: {(won ? "victory" : "defeat")}");
        SceneManager.LoadScene("Title");
        Engine.Step(5);
        Debug.Log($"Duel progress loaded: turn {DuelProgressManager.CurrentTurn}/{DuelProgressManager.MaxTurns}, lives {DuelProgressManager.CurrentLives}");
        Debug.Log($"Items: {string.Join(", ", ItemManager.Instance.itemList.ConvertAll(i => $"{i.Name} ({i.Rarity})"))}");
        Debug.Log($"Heroes: {string.Join(", ", HeroDataManager.Instance.possibleHeroes.ConvertAll(h => h.Name))}");

        // Another player's parties for the PvP turns, as the server holds them from that player's run.
        foreach (int turn in new[] { 2, 3, 5, 6, 8, 9, 10 })
        {
            // Level is 1 + turn / 5 with integer division, so turns 2 and 3 give level 1, turns 5
            // to 9 give level 2 and turn 10 gives level 3. Each card carries item "3".
            var cards = new[] { ("warrior", "front"), ("mage", "back") }.Select(c => (c.Item2, new DuelHeroCard { ID = c.Item1, Level = 1 + turn / 5, Items = new System.Collections.Generic.List<string> { "3" } }));
            // The JObject maps each position ("front", "back") to its serialized card, keyed under
            // the other player's ID for that turn.
            DuelServer.SeedParty(turn, "76561198000000002", new JObject(cards.Select(c => new JProperty(c.Item1, c.Item2.Serialize()))));
        }

        Debug.Log($"Duel server stand-in at {server}; the player presses Duel");
        duelButton.Activate();
        var signForm = (GameObject)Engine.GetField(TermsOfService.Instance, "signForm");
        // Steps at most 10 frames for the sign form to open, then goes on either way.
        Engine.StepUntil(() => signForm.activeSelf, 10);
        Debug.Log("The terms of service are shown; the player signs them");
        TermsOfService.Instance.SetSigned(true);
        Engine.StepUntil(() => DuelServerComs.State == DuelServerComs.ComsState.Connected, 100);
        Debug.Log($"Duel login: {DuelServerComs.State}, season {DuelServerComs.CurrentSeason}, arena {DuelServerComs.CurrentArena}, trophies {DuelServerComs.TrophyGold}/{DuelServerComs.TrophySilver}/{DuelServerComs.TrophyBronze}");
        var button = (UnityEngine.UI.Button)Engine.GetField(continueButton, "button");
        Debug.Log($"Continue enabled before a hero is bought: {button.interactable}");
        // The player buys three of the shop's offers into the first three party slots (a run resumed from the save, too: the party is not saved).
        var shop = UnityEngine.Object.FindObjectOfType<ShopSellerHeroes>();
        var slots = (PartyHero[])Engine.GetField(continueButton, "heroes");
        Debug.Log($"Offers: {string.Join(", ", shop.Offers.Select(h => h.Name))}");
        for (int i = 0; i < 3; i++)
        {
            // Takes the first offer each time rather than a fixed hero.
            var offer = shop.Offers[0];
            Debug.Log($"Buying {offer.Name} into party slot {slots[i].Index}: {shop.Buy(offer, slots[i])}; Continue enabled: {button.interactable}");
        }

        for (int round = 0; round < DuelProgressManager.MaxTurns && SceneManager.GetActiveScene().name != "Title"; round++)
        {
            // The button is read again each round, because every shop scene builds a new continue
            // button and reassigns continueButton.
            Engine.StepUntil(() => ((UnityEngine.UI.Button)Engine.GetField(continueButton, "button")).interactable, 200);
            ((UnityEngine.UI.Button)Engine.GetField(continueButton, "button")).onClick.Invoke();
            // Waits up to 6000 frames for the combat scene to end. The loop then checks whether
            // the next scene is the title.
            Engine.StepUntil(() => SceneManager.GetActiveScene().name != "Duel Combat", 6000);
        }
        Debug.Log($"Run over: points {DuelServerComs.RankingPointsServer}, trophies {DuelServerComs.TrophyGold}/{DuelServerComs.TrophySilver}/{DuelServerComs.TrophyBronze}");
        Debug.Log("History, newest first:");
        foreach (var match in DuelHistoryManager.GetFullRunHistory())
            Debug.Log($"  round {match.Round}: {(match.Victory ? "victory" : "defeat")} — {Team(match.PlayerHeroes)} vs {Team(match.EnemyHeroes)}");
        DuelServer.Stop();
        foreach (var e in Engine.Exceptions) Console.WriteLine(e);
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }

    /// <summary>
    /// Null cards are skipped. A team with no cards prints as "nanas", as in a round against the
    /// forest's nanas.
    /// </summary>
    private static string Team(System.Collections.Generic.List<DuelHeroCard> cards) =>
        string.Join(", ", cards.Where(c => c != null).Select(c => $"{c.ID} L{c.Level}").DefaultIfEmpty("nanas"));

    /// <summary>Prints a round's teams, deaths and result as they happen.</summary>
    private static void Watch(DuelSpawnerHub hub)
    {
        Debug.Log($"— Round {DuelProgressManager.CurrentTurn}, lives {DuelProgressManager.CurrentLives}");
        foreach (bool player in new[] { true, false })
        {
            var spawner = DuelSpawnerHub.GetDuelSpawner(player);
            // The foreach variable is fresh for each iteration, so each handler labels its own
            // side.
            spawner.OnUnitDeath += health => Debug.Log($"   {(player ? "player" : "enemy")} {health.name} falls at {Time.time:F1}s");
        }
        // Subscribed on the current scene's combat spawner, so the line prints once per round when
        // the fight begins.
        CombatSpawner.Instance.OnCombatStart += () => Debug.Log($"   fight: {string.Join(", ", DuelSpawnerHub.GetDuelSpawner(true).GetRegisteredEntities().Select(h => h.name))} vs {string.Join(", ", DuelSpawnerHub.GetDuelSpawner(false).GetRegisteredEntities().Select(h => h.name))}");
    }
}
