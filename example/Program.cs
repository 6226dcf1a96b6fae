// The host: builds the scenes the engine would load, sets their serialized fields and runs frames, printing what the scripts log.
using System;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        string server = DuelServer.Start();
        SteamAPI.Start(76561198000000001, "Player One");
        var roster = Content.Roster();
        var items = Content.Items();
        DuelMainMenuButton duelButton = null;
        DuelLogInContinue continueButton = null;
        Engine.RegisterScene("Title", () =>
        {
            Content.Managers(roster, items);
            Content.DuelOnline(server);
            duelButton = Content.DuelMenu();
        });
        Engine.RegisterScene("Duel First", () => continueButton = Content.DuelScreen(true));
        Engine.RegisterScene("Duel Shop", () => continueButton = Content.DuelScreen(false));
        SceneManager.LoadScene("Title");
        Engine.Step(5);
        Debug.Log($"Duel progress loaded: turn {DuelProgressManager.CurrentTurn}/{DuelProgressManager.MaxTurns}, lives {DuelProgressManager.CurrentLives}");
        Debug.Log($"Items: {string.Join(", ", ItemManager.Instance.itemList.ConvertAll(i => $"{i.Name} ({i.Rarity})"))}");
        Debug.Log($"Heroes: {string.Join(", ", HeroDataManager.Instance.possibleHeroes.ConvertAll(h => h.Name))}");

        Debug.Log($"Duel server stand-in at {server}; the player presses Duel");
        duelButton.Activate();
        var signForm = (GameObject)Engine.GetField(TermsOfService.Instance, "signForm");
        Engine.StepUntil(() => signForm.activeSelf, 10);
        Debug.Log("The terms of service are shown; the player signs them");
        TermsOfService.Instance.SetSigned(true);
        Engine.StepUntil(() => DuelServerComs.State == DuelServerComs.ComsState.Connected, 100);
        Debug.Log($"Duel login: {DuelServerComs.State}, season {DuelServerComs.CurrentSeason}, arena {DuelServerComs.CurrentArena}, trophies {DuelServerComs.TrophyGold}/{DuelServerComs.TrophySilver}/{DuelServerComs.TrophyBronze}");
        var button = (UnityEngine.UI.Button)Engine.GetField(continueButton, "button");
        Debug.Log($"Continue enabled before a hero is bought: {button.interactable}");
        ((PartyHero[])Engine.GetField(continueButton, "heroes"))[0].OnBuyHero?.Invoke(roster[1]);
        Debug.Log($"Continue enabled after buying {roster[1].Name}: {button.interactable}");
        DuelServer.Stop();
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
