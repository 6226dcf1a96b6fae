// The host: builds the scenes the engine would load, sets their serialized fields and runs frames, printing what the scripts log.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main()
    {
        var roster = Content.Roster();
        var items = Content.Items();
        Engine.RegisterScene("Title", () => Content.Managers(roster, items));
        SceneManager.LoadScene("Title");
        Engine.Step(5);
        Debug.Log($"Duel progress loaded: turn {DuelProgressManager.CurrentTurn}/{DuelProgressManager.MaxTurns}, lives {DuelProgressManager.CurrentLives}");
        Debug.Log($"Items: {string.Join(", ", ItemManager.Instance.itemList.ConvertAll(i => $"{i.Name} ({i.Rarity})"))}");
        Debug.Log($"Heroes: {string.Join(", ", HeroDataManager.Instance.possibleHeroes.ConvertAll(h => h.Name))}");
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
