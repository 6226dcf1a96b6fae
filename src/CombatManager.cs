using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The combat being fought: its zone and difficulty.
/// </summary>
public class CombatManager : MonoBehaviour
{
    public static CombatManager Instance;

    public ZoneData Zone;
    public CombatDifficulties Difficulty;
    public List<StageNana> StageNanas = new List<StageNana>();

    private void Awake()
    {
        Instance = this;
    }

    public static CombatManager GetInstance() => Instance;

    /// <summary>
    /// The kind of map node fought: 0 a normal combat, 1 an elite, 2 the boss.
    /// </summary>
    public int GetCombatNodeType() => Difficulty == CombatDifficulties.Boss ? 2 : Difficulty == CombatDifficulties.Elite ? 1 : 0;

    /// <summary>
    /// The nana prefabs of a zone, by their keys: "mn", "rn", "cn" and "tn".
    /// </summary>
    public IEnumerable<(string, EntityController)> GetStageNanasWithKey(ZoneId zone) =>
        StageNanas.Where(x => x.Zone == zone).Select(x => (x.Key, x.Prefab));

    [Serializable]
    public class StageNana
    {
        public ZoneId Zone;
        public string Key;
        public EntityController Prefab;
    }
}
