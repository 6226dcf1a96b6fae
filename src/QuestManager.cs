/*
 * Keeps quest progress in static state. Start hooks entity deaths and game end so they raise
 * OnElimination and OnWin, waits two frames, then registers with the save manager and restores
 * Coins and ActiveQuests from its "QuestManager" entry. CompleteQuest adds a reward and saves at
 * once. GetSavableData writes the same two keys that LoadAndRegister reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Wicked;

/// <summary>
/// The active quests: restored from the save, told of every enemy eliminated and every combat
/// won, and paid out when complete.
/// </summary>
public class QuestManager : MonoBehaviour, IWickedSaveable
{
    public static List<QuestData> ActiveQuests = new List<QuestData>();
    public static Action<EntityController> OnElimination;
    public static Action OnWin;
    /// <summary>
    /// The rewards earned, which the skin shop spends.
    /// </summary>
    public static int Coins;

    private IEnumerator Start()
    {
        if (DeathTriggerManager.Instance)
            DeathTriggerManager.Instance.OnEntityDie += Eliminated;
        CombatSpawner.OnGameEnd += GameEnd;
        // Loading runs two frames after the subscriptions. If no save manager exists then, loading
        // is skipped and not retried.
        yield return null;
        yield return null;
        LoadAndRegister();
    }

    private void OnDestroy()
    {
        if (DeathTriggerManager.Instance)
            DeathTriggerManager.Instance.OnEntityDie -= Eliminated;
        CombatSpawner.OnGameEnd -= GameEnd;
    }

    private void Eliminated(EntityController entity)
    {
        // OriginalTeam rather than the current team decides whether a death counts.
        if (entity.OriginalTeam != CombatSpawner.Teams.Allies)
            OnElimination?.Invoke(entity);
    }

    private void GameEnd(bool victory)
    {
        if (victory)
            OnWin?.Invoke();
    }

    public static void CompleteQuest(QuestData quest)
    {
        // Coins is static, so it holds across scenes until LoadAndRegister overwrites it from the
        // save.
        Coins += quest.Reward;
        if (WickedSaveManager.Instance)
            WickedSaveManager.Instance.SaveAll();
    }

    public string GetKey() => "QuestManager";

    public void LoadAndRegister()
    {
        if (!WickedSaveManager.Instance) return;
        WickedSaveManager.Instance.RegisterSaveable(this);
        // With no saved entry, Coins and ActiveQuests keep their current values.
        if (!WickedSaveManager.Instance.Data.TryGetValue(GetKey(), out var token)) return;
        Coins = (int)token["Coins"];
        // Old quests are unsubscribed before the list is replaced, so they stop reacting to
        // events. Quests the factory returns null for are dropped.
        ActiveQuests.ForEach(x => x.Unsubscribe());
        ActiveQuests = token["Quests"].Select(x => QuestFactory.Create(x.ToObject<QuestSave>())).Where(x => x != null).ToList();
    }

    public JObject GetSavableData() => new JObject
    {
        { "Coins", Coins },
        { "Quests", new JArray(ActiveQuests.Select(x => JObject.FromObject(x.GetSaveData()))) }
    };
}
