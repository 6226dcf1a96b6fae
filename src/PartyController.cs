using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's party on the field: each party slot with its hero and the unit spawned for it.
/// </summary>
public class PartyController : MonoBehaviour
{
    public static PartyController Instance;

    [SerializeField] private List<Transform> slotPoints = new List<Transform>();

    public List<(int, HeroDataRework, EntityController)> PartyPairingList = new List<(int, HeroDataRework, EntityController)>();

    public Action<EntityController> OnHeroSpawn;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Puts each hero of the party on the field at its slot, on the player's team.
    /// </summary>
    private void Start()
    {
        for (int slot = 0; slot < PartyData.Instance.HeroesRework.Count; slot++)
        {
            var hero = PartyData.Instance.HeroesRework[slot];
            if (!hero) continue;
            var point = slotPoints.SafeIndex(slot);
            var unit = Instantiate(hero.GetComponent<EntityController>(), point ? point.position : transform.position, Quaternion.identity);
            unit.SetTeam(CombatSpawner.Teams.Allies);
            unit.DefinePartyDataPosition(slot);
            PartyPairingList.Add((slot, hero, unit));
            OnHeroSpawn?.Invoke(unit);
        }
    }
}
