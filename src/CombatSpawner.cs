using System;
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

    public Action OnEndWave;
    public Action OnCombatEnd;
    /// <summary>
    /// Raised when a combat ends; true for a victory.
    /// </summary>
    public static Action<bool> OnGameEnd;

    private void Awake()
    {
        Instance = this;
    }

    public bool IsOnScreen(Vector2 position) =>
        Mathf.Abs(position.x) <= ScreenBounds.x && Mathf.Abs(position.y) <= ScreenBounds.y;
}
