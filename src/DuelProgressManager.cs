/*
 * Holds the duel run's progress, turn and lives, in static fields and advances it on each win or
 * loss. Reaching the final turn or losing the last life clears it back to turn 1 with full lives.
 * Saved progress is read from and written to the save manager under one key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;
using DataPersistence;

public class DuelProgressManager : MonoBehaviour, IWickedSaveable
{
    #region Values
    public static System.Action<bool> OnGameModeChange;

    public static DuelProgressManager Instance;
    public const int MaxTurns = 10;
    public const int MaxLives = 2;
    public const float BaseHealthFactor = 1.5f;
    public const float LevelArmorFactor = 2;

    public static bool IsGameModeDuel = false;
    public static bool IsFinalTurn => CurrentTurn == MaxTurns;

	public static int CurrentTurn = 1;
    public static int CurrentLives = 2;
    #endregion

    #region Initial and Final 
    void Awake()
    {
        // A second copy removes only this component, leaving its GameObject in place.
        if (Instance)
        {
            Destroy(this);
            return;
        }

        Instance = this;
    }

    IEnumerator Start()
    {
        yield return null;
        yield return null;

        LoadAndRegister();
    }
    #endregion

    #region Loss and Win
    public static void ResetRun()
    {
        PartyData.Instance.SetUp();
        BagData.Instance.SetUp(true);
        ShopData.Instance.SetUp();
        ItemManager.Instance.Clear();
    }

    public static void SetGameMode(bool isDuel)
    {
        bool haveChanged = IsGameModeDuel != isDuel;

        IsGameModeDuel = isDuel;

        if (haveChanged)
            OnGameModeChange?.Invoke(IsGameModeDuel);
    }

    public void Clear()
    {
        CurrentTurn = 1;
        CurrentLives = MaxLives;
    }

    public bool TurnVictory()
    {
        // At turn 10 a win ends the run and resets it; earlier wins only advance the turn.
        if (CurrentTurn == MaxTurns)
        {
            Clear();
            return true;
        }

        CurrentTurn++;
        return false;
    }

    public enum LossTypes {Alive, Dead, DeadFinal};
    public LossTypes TurnDefeat()
    {
        // The final turn ends the run whatever lives remain.
        if (CurrentTurn == MaxTurns)
        {
            Clear();
            return LossTypes.DeadFinal;
        }

        // Example with 2 lives: a loss at turn 3 leaves 1 life and turn 4; the next loss reaches 0
        // and clears the run as Dead.
        if (CurrentLives - 1 <= 0)
        {
            Clear();
            return LossTypes.Dead;
        }

        CurrentLives--;
        CurrentTurn++;
        return LossTypes.Alive;
    }
    #endregion

    #region Debug

    [ContextMenu(nameof(CurrentTurn))]
    private void PrintCurrentTurn()
    {
        print(CurrentTurn);
    }

    #endregion

    #region Save and Load

    public string GetKey()
    {
        return "DuelProgressManager";
    }


    public void LoadAndRegister()
    {
        // Clearing first means progress starts at turn 1 with full lives when there is no save
        // manager or no saved entry.
        Clear();

        if (!WickedSaveManager.Instance)
            return;
        WickedSaveManager.Instance.RegisterSaveable(this);

        JObject data = new JObject();
        if (WickedSaveManager.Instance.Data.TryGetValue(GetKey(), out JToken token))
            data = (JObject)token;

        if (data.Count == 0)
            return;

        JToken val;
        // Each value is read only if present, so a save holding one key keeps the other at its
        // cleared value.
        if (data.TryGetValue("CurrentTurn", out val))
            CurrentTurn = (int)val;

        if (data.TryGetValue("CurrentLives", out val))
            CurrentLives = (int)val;
    }
    public JObject GetSavableData()
    {
        JObject data = new JObject();

        data.Add("CurrentTurn", CurrentTurn);
        data.Add("CurrentLives", CurrentLives);

        return data;
    }
    #endregion
}
