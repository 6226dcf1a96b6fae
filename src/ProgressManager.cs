using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The run's progress in the normal mode: the most valuable heroes of the last combat.
/// </summary>
public class ProgressManager : MonoBehaviour
{
    public static ProgressManager Instance;

    [SerializeField]
    private List<HeroDataRework> mvpList = new List<HeroDataRework>();

    private readonly Dictionary<HeroDataRework, float> damageDealt = new Dictionary<HeroDataRework, float>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        CombatSpawner.Instance.OnCombatStart += TallyDamage;
    }

    private void OnEnable()
    {
        CombatSpawner.OnGameEnd += OnGameEnd;
    }

    private void OnDisable()
    {
        CombatSpawner.OnGameEnd -= OnGameEnd;
    }

    /// <summary>
    /// Each of the player's heroes in the arena, by its party slot, tallies the damage it deals.
    /// </summary>
    private void TallyDamage()
    {
        damageDealt.Clear();
        foreach (var health in FindObjectsOfType<Health>())
        {
            var entity = health.GetComponent<EntityController>();
            if (!health.IsHero || entity.Team != CombatSpawner.Teams.Allies) continue;
            var hero = PartyData.Instance.HeroesRework[entity.GetPartyDataPosition()];
            damageDealt[hero] = 0;
            health.OnBeforeCausingDamageTrigger += payload => damageDealt[hero] += Mathf.Max(0, payload.Value);
        }
    }

    /// <summary>
    /// The heroes of the combat, most damage first.
    /// </summary>
    private void OnGameEnd(bool victory)
    {
        mvpList = damageDealt.OrderByDescending(x => x.Value).Select(x => x.Key).ToList();
    }

    public IEnumerable<HeroDataRework> GetMVPList() => mvpList;
}
