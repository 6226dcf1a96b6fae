/*
 * Keeps a static, newest-first list of finished duel runs and saves it through the save manager's
 * keyed JSON store. RegisterParties takes a snapshot of the current round and both hero lineups
 * into a pending card. AddRun stamps that card with the result and the UTC time and puts it at the
 * head of the list, so RegisterParties must run first. Start waits two frames before
 * LoadAndRegister, which registers this object and replaces the list with the stored "RunHistory"
 * array. GetSavableData writes the same array back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DataBaseClasses.ClassObjects;
using DataBaseClasses.FootballScripts.TurnBased;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class DuelHistoryManager : MonoBehaviour, IWickedSaveable
{
    public static DuelHistoryManager Instance;

    /// <summary>
    /// Static, so the history outlives this component and is shared with every caller of the static
    /// getters.
    /// </summary>
    private static List<DuelPartyCard> RunHistory = new();

    private DuelPartyCard currentMatch;

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        yield return null;
        yield return null;
        LoadAndRegister();
    }

    [ContextMenu("Debug Add")]
    private void DebugAdd()
    {
        AddRun(false);
        print("After After " + RunHistory.Count);
    }

    public static List<DuelPartyCard> GetRunHistory(int index, int amount)
    {
        // Only amount is capped, at the list length. For example, asking for 50 runs from index 0
        // with 12 stored returns 12. GetRange returns a new list holding the same card objects.
        amount = Mathf.Min(amount, RunHistory.Count);
        return RunHistory.GetRange(index, amount);
    }

    public static List<DuelPartyCard> GetFullRunHistory()
    {
        return GetRunHistory(0, RunHistory.Count);
    }

    public void RegisterParties()
    {
        currentMatch = new DuelPartyCard
        {
            Round = DuelProgressManager.CurrentTurn,
            PlayerHeroes = new List<DuelHeroCard>(DuelPartyData.Instance.PlayerHeroes),
            EnemyHeroes = new List<DuelHeroCard>(DuelPartyData.Instance.EnemyHeroes)
        };
    }

    public void AddRun(bool victory)
    {
        currentMatch.Victory = victory;
        currentMatch.Date = System.DateTime.UtcNow;

        // Inserting at index 0 keeps the list newest first, so page 0 of the overlay shows the
        // latest run.
        RunHistory.Insert(0, currentMatch);
    }

    public string GetKey()
    {
        return "DuelHistoryManager";
    }

    public void LoadAndRegister()
    {
        var wickedSaveManager = WickedSaveManager.Instance;

        if (!wickedSaveManager) return;
        wickedSaveManager.RegisterSaveable(this);

        JObject data = new JObject();
        if (wickedSaveManager.Data.TryGetValue(GetKey(), out var storedData))
        {
            data = (JObject)storedData;
        }

        // With no stored entry, or an empty one, the existing in-memory list is left as it is.
        if (data.Count == 0) return;

        if (!data.TryGetValue("RunHistory", out var runHistoryData)) return;

        // The list is replaced rather than appended to, so loading again does not duplicate runs.
        RunHistory = new List<DuelPartyCard>();
        foreach (var currentData in (JArray)runHistoryData)
        {
            RunHistory.Add(new DuelPartyCard(currentData));
        }
    }

    public JObject GetSavableData()
    {
        JObject data = new JObject();
        data.Add("RunHistory", new JArray(RunHistory.Select(x => x.Serialize())));
        return data;
    }
}
