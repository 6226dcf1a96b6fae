/*
 * Runs a duel round from its scene. On Start it prepares the round through DuelServerComs, calling
 * PrepareRoundPvP on turns 1, 4 and 7, which are also set up as Nana rounds, and PrepareRoundPvE
 * on all other turns. It then waits out a countdown, registers both parties, spawns the player
 * side and then the enemy side, and raises combat start one frame later. It also exposes the two
 * spawners by team and holds the Nana counts and attribute boosts that DuelSpawner reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelSpawnerHub : MonoBehaviour
{
    [SerializeField] private DuelSpawner playerSpawner;
    [SerializeField] private DuelSpawner enemySpawner;
    [SerializeField] private BaseSkill immortalitySkill;

    /// <summary>
    /// Counts for each Nana type in the order mn, rn, cn, tn, as DuelSpawner.SpawnNanas uses them.
    /// </summary>
    [HideInInspector]
    public List<int> NanaSpawnData = new List<int>() { 2, 0, 0, 0 };

    [HideInInspector] public AttributeController NanaAttributeController;

    private const float startDelay = 3;

    public static DuelSpawnerHub Instance;

	#region MonoBehaviour Events

	private void Awake()
    {
        // The most recent instance to wake becomes Instance, unlike DuelPartyData, which keeps the
        // first.
        Instance = this;
        NanaAttributeController = GetComponent<AttributeController>();
    }

    private void OnEnable()
    {
        CombatSpawner.OnGameEnd += OnCombatEnd;
    }

    private void OnDisable()
    {
        CombatSpawner.OnGameEnd -= OnCombatEnd;
    }

    private IEnumerator Start()
    {
        switch (DuelProgressManager.CurrentTurn)
        {
            case 1:
            case 4:
            case 7:
                SetUpNanaRound();
                yield return DuelServerComs.Instance.PrepareRoundPvP();
                // A failed preparation ends the coroutine here, so no countdown or spawning
                // happens.
                if (!DuelServerComs.Instance.PrepareRoundSuccess)
                    yield break;
                break;
            default:
                yield return DuelServerComs.Instance.PrepareRoundPvE();
                if (!DuelServerComs.Instance.PrepareRoundSuccess)
                    yield break;
                break;
        }

        LoadingScreenController.Instance.StartCountdown(startDelay); // start countdown now
        yield return new WaitForSeconds(startDelay);

        // Parties are registered before either side spawns.
        DuelHistoryManager.Instance.RegisterParties();
        playerSpawner.Spawn();
        enemySpawner.Spawn();
        // Waiting one frame lets spawn-time setup finish before OnCombatStart is raised.
        yield return null;
        CombatSpawner.Instance.OnCombatStart?.Invoke();
    }
    #endregion

    public static DuelSpawner GetDuelSpawner(int team)
    {
        return GetDuelSpawner(team == (int)CombatSpawner.Teams.Allies);
    }

    public static DuelSpawner GetDuelSpawner(bool isPlayer)
    {
        return isPlayer ? Instance.playerSpawner : Instance.enemySpawner;
    }

    /// <summary>
    /// The immortality skill is tried at every game end, whatever the discard flag says.
    /// </summary>
    private void OnCombatEnd(bool discard)
    {
        immortalitySkill.TrySkill(out _);
    }

    private void SetUpNanaRound()
    {
        // Clears the enemy ID, rebuilds the player cards from the party and switches the enemy
        // spawner to Nanas.
        DuelPartyData.Instance.EnemyID = "";
        DuelPartyData.Instance.PreparePlayerCards();
        enemySpawner.NanaRound = true;

        switch (DuelProgressManager.CurrentTurn)
        {
            case 1:
                NanaSpawnData = new List<int>() { 2, 0, 0, 0 };
                break;
            case 4:
                // Boosts are added to the hub's own controller, so they reach every Nana through
                // AddFullAttributes; turn 7 spawns 7, 5, 0 and 1 of each type with double the turn
                // 4 boosts.
                NanaSpawnData = new List<int>() { 5, 3, 0, 0 };
                NanaAttributeController.AddAttributeValue("hp", new AttributeValue(0, 75));
                NanaAttributeController.AddAttributeValue("ad", new AttributeValue(3, 0));
                NanaAttributeController.AddAttributeValue("ap", new AttributeValue(3, 0));
                NanaAttributeController.AddAttributeValue("armor", new AttributeValue(1, 0));
                break;
            case 7:
                NanaSpawnData = new List<int>() { 7, 5, 0, 1 };
                NanaAttributeController.AddAttributeValue("hp", new AttributeValue(0, 150));
                NanaAttributeController.AddAttributeValue("ad", new AttributeValue(6, 0));
                NanaAttributeController.AddAttributeValue("ap", new AttributeValue(6, 0));
                NanaAttributeController.AddAttributeValue("armor", new AttributeValue(2, 0));
                break;

        }
    }



}
