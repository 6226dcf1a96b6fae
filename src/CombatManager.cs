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
}
