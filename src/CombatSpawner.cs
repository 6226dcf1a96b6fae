using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The arena of a combat: its teams, bounds and the combat's events.
/// </summary>
public class CombatSpawner : MonoBehaviour
{
    /// <summary>
    /// Team numbers: the player's side is 1, enemy sides are 2 and up.
    /// </summary>
    public static class Teams
    {
        public const int Allies = 1;
        public const int Enemies = 2;
        public const int Enemies_Biomancer = 3;
    }

    public static CombatSpawner Instance;

    /// <summary>
    /// The arena's top-right corner; the arena is centred on the origin.
    /// </summary>
    public Vector2 ScreenBounds = new Vector2(8f, 4.5f);
    /// <summary>
    /// The top-right spawn point, inside the bounds; the other corners mirror it.
    /// </summary>
    public Vector2 SpawnOffset = new Vector2(6.5f, 3.5f);

    [SerializeField] private string nextRoundScene = "Duel Shop";
    [SerializeField] private string runEndScene = "Title";
    [SerializeField] private float endDelay = 2f;

    public Action OnCombatStart;
    public Action OnEndWave;
    public Action OnCombatEnd;
    /// <summary>
    /// Raised when a combat ends; true for a victory.
    /// </summary>
    public static Action<bool> OnGameEnd;

    private readonly List<EntityController> enemies = new List<EntityController>();
    private bool ended;

    private void Awake()
    {
        Instance = this;
    }

    public void AddEnemy(EntityController enemy) => enemies.Add(enemy);

    public void DuelWin() => EndDuel(true);

    public void DuelLose() => EndDuel(false);

    /// <summary>
    /// Ends the round once: records it, advances the run, reports a finished run to the server,
    /// saves, and goes on to the next round's scene or, when the run is over, the run's end.
    /// </summary>
    private void EndDuel(bool victory)
    {
        if (ended) return;
        ended = true;
        OnGameEnd?.Invoke(victory);
        OnEndWave?.Invoke();
        OnCombatEnd?.Invoke();
        DuelHistoryManager.Instance.AddRun(victory);
        bool runOver = victory
            ? DuelProgressManager.Instance.TurnVictory()
            : DuelProgressManager.Instance.TurnDefeat() != DuelProgressManager.LossTypes.Alive;
        StartCoroutine(FinishRound(victory, runOver));
    }

    private IEnumerator FinishRound(bool victory, bool runOver)
    {
        // A frame later, once the last death has been told to the quests.
        yield return null;
        if (runOver)
            yield return DuelServerComs.Instance.EndRun(victory);
        WickedSaveManager.Instance.SaveAll();
        yield return new WaitForSeconds(endDelay);
        LevelLoader.Instance.GoToScene(runOver ? runEndScene : nextRoundScene);
    }

    public bool IsOnScreen(Vector2 position) =>
        Mathf.Abs(position.x) <= ScreenBounds.x && Mathf.Abs(position.y) <= ScreenBounds.y;
}
