using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The run's party: four hero slots, front, left, back, right; an empty slot is null.
/// </summary>
public class PartyData : MonoBehaviour
{
    public static PartyData Instance;

    public List<HeroDataRework> HeroesRework = new List<HeroDataRework> { null, null, null, null };

    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetUp()
    {
        HeroesRework = new List<HeroDataRework> { null, null, null, null };
    }

    /// <summary>
    /// The party effects of every item the party's heroes hold.
    /// </summary>
    public List<AttKeyValue> GetAllEquippedPartyStats()
    {
        var stats = new List<AttKeyValue>();
        foreach (var hero in HeroesRework)
        {
            if (!hero) continue;
            foreach (var item in hero.Items)
                if (item)
                    stats.AddRange(item.GetPartyStats(hero.GetComponent<EntityController>()));
        }
        return stats;
    }
}
