using UnityEngine;

/// <summary>
/// The combat being fought: its zone and difficulty.
/// </summary>
public class CombatManager : MonoBehaviour
{
    public static CombatManager Instance;

    public ZoneData Zone;
    public CombatDifficulties Difficulty;

    private void Awake()
    {
        Instance = this;
    }

    public static CombatManager GetInstance() => Instance;

    /// <summary>
    /// The kind of map node fought: 0 a normal combat, 1 an elite, 2 the boss.
    /// </summary>
    public int GetCombatNodeType() => Difficulty == CombatDifficulties.Boss ? 2 : Difficulty == CombatDifficulties.Elite ? 1 : 0;
}
