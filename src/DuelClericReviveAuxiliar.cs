/*
 * Keeps one shared list of dead heroes, stored as team and party position pairs, for revivers to
 * claim. A single instance listens for unit deaths on both teams' spawners, records heroes and
 * raises OnHeroDeath. GetDeadHero hands out one entry and ReturnHero puts one back. Game end locks
 * the list, so neither works afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DuelClericReviveAuxiliar : MonoBehaviour {
    public static Action OnHeroDeath;

    private static readonly List<(int, int)> deadHeroes = new List<(int, int)>();
    private static DuelClericReviveAuxiliar instance;

    private bool locked;

    private DuelSpawner playerSpawner;
    private DuelSpawner enemySpawner;

    private void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;
        // The list is static and would otherwise keep entries from an earlier duel.
        deadHeroes.Clear();
        transform.SetParent(null);
        playerSpawner = DuelSpawnerHub.GetDuelSpawner(1);
        enemySpawner = DuelSpawnerHub.GetDuelSpawner(2);
        locked = false;
    }

    private void OnEnable() {
        // A duplicate that is being destroyed subscribes to nothing.
        if (instance != this) return;
        CombatSpawner.OnGameEnd += Clear;
        playerSpawner.OnUnitDeath += HeroDeath;
        enemySpawner.OnUnitDeath += HeroDeath;
    }

    private void OnDisable() {
        if (instance != this) return;
        CombatSpawner.OnGameEnd -= Clear;
        playerSpawner.OnUnitDeath -= HeroDeath;
        enemySpawner.OnUnitDeath -= HeroDeath;
    }

    private void HeroDeath(Health health) {
        if (locked) return;
        var entity = health.GetComponent<EntityController>();
        // Non-hero units are ignored.
        if (!entity.IsOfTag("hero")) return;
        deadHeroes.Add((entity.OriginalTeam, entity.partyDataPosition));
        OnHeroDeath?.Invoke();
    }

    public static bool GetDeadHero(int team, ref int position) {
        if (instance.locked) return false;
        // A lambda cannot capture a ref parameter, so the caller's position is copied first.
        var callerPos = position;
        var stillDead = deadHeroes.Where(x => x.Item1 == team).Where(x => x.Item2 != callerPos);
        if (stillDead.IsEmpty()) return false;
        position = stillDead.Random().Item2;
        // Removing the claimed entry keeps two revivers from taking the same hero.
        deadHeroes.Remove((team, position));
        return true;
    }

    public static void ReturnHero(int heroTeam, int heroPos) {
        if (instance.locked) return;
        deadHeroes.Add((heroTeam, heroPos));
        OnHeroDeath?.Invoke();
    }

    private void Clear(bool victory) {
        locked = true;
        deadHeroes.Clear();
    }
}
