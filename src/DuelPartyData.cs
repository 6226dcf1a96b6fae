/*
 * Persistent singleton holding both sides' duel cards, indexed by party slot, and the stat
 * modifiers applied to each side's spawned heroes. The enemy side is filled from server JSON with
 * turn and difficulty penalties, and the player side is copied from PartyData. DuelSpawner reads
 * these lists by slot index when spawning and appends item party stats to them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class DuelPartyData : MonoBehaviour
{
    /// <summary>
    /// Four slots in the order front, left, back, right, as LoadEnemyParty fills them; a null entry
    /// is an empty slot.
    /// </summary>
    public List<DuelHeroCard> PlayerHeroes = new List<DuelHeroCard> { null, null, null, null };
    public List<DuelHeroCard> EnemyHeroes = new List<DuelHeroCard> { null, null, null, null };

    public List<AttKeyValue> PlayerPartyStats = new List<AttKeyValue>();
    public List<AttKeyValue> EnemyPartyStats = new List<AttKeyValue>();

    public string PlayerID = "";
    public string EnemyID = "";

    /// <summary>
    /// Raised after an enemy party has finished loading from non-empty server data.
    /// </summary>
    public Action OnEnemyLoad;

    public static DuelPartyData Instance;
	#region MonoBehaviour Events
	private void Awake()
    {
        // A later copy destroys itself, so the first instance, kept across scene loads, stays the
        // only one.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    #endregion

    public void ClearEnemyParty()
    {
        EnemyPartyStats.Clear();
        EnemyHeroes = new List<DuelHeroCard> { null, null, null, null };
    }

    public void LoadEnemyParty(JObject serverData, int difficulty)
    {
        LoadEnemyParty((JToken)serverData, difficulty);
    }

    public void LoadEnemyParty(JToken serverData, int difficulty)
    {
        // The empty-data branch restores four null slots, since DuelSpawner.SpawnAtPosition
        // indexes up to slot 3.
        EnemyHeroes.Clear();
        EnemyPartyStats.Clear();

        if (serverData.IsNullOrEmpty())
        {
            EnemyHeroes = new List<DuelHeroCard> { null, null, null, null };
            return;
        }

        // This order fixes slot indices 0 to 3, and a missing position becomes a null slot, so the
        // list always ends with four entries.
        new List<JToken>()
        {
            serverData["front"],
            serverData["left"],
            serverData["back"],
            serverData["right"],
        }.ForEach(hero => EnemyHeroes.Add(hero.IsNullOrEmpty() ? null : new DuelHeroCard(hero)));


        EnemyID = "";

        if (serverData["playerId"] != null)
            EnemyID = (string)serverData["playerId"];

        // Turns after 9 count as late rounds, which drop some of the difficulty penalties below.
        var isLateRound = DuelProgressManager.CurrentTurn > 9;

        // Turns 1 to 5 add an early penalty on top of the difficulty one; for example turn 3 on
        // difficulty 2 yields two armor entries of -1, two cdr entries of -20, dmg entries of -20
        // and -10, plus ap and ad entries of -30.
        if (DuelProgressManager.CurrentTurn < 6)
        {
            EnemyPartyStats.Add(new AttKeyValue("armor", new AttributeValue(-1, 0)));
            EnemyPartyStats.Add(new AttKeyValue("cdr", new AttributeValue(0, -20)));
            EnemyPartyStats.Add(new AttKeyValue("dmg", new AttributeValue(0, -20)));
        }

        // Any difficulty other than 2 or 3 takes the heaviest penalties, and difficulty 3 after
        // turn 9 adds none at all.
        switch (difficulty)
        {
            default:
                EnemyPartyStats.Add(new AttKeyValue("armor", new AttributeValue(-2, 0)));
                EnemyPartyStats.Add(new AttKeyValue("cdr", new AttributeValue(0, -35)));
                EnemyPartyStats.Add(new AttKeyValue("dmg", new AttributeValue(0, -20)));
                EnemyPartyStats.Add(new AttKeyValue("ap", new AttributeValue(0, -30)));
                EnemyPartyStats.Add(new AttKeyValue("ad", new AttributeValue(0, -30)));
                break;
            case 2:
                EnemyPartyStats.Add(new AttKeyValue("armor", new AttributeValue(-1, 0)));
                EnemyPartyStats.Add(new AttKeyValue("cdr", new AttributeValue(0, -20)));
                EnemyPartyStats.Add(new AttKeyValue("dmg", new AttributeValue(0, -10)));
                if (!isLateRound)
                {
                    EnemyPartyStats.Add(new AttKeyValue("ap", new AttributeValue(0, -30)));
                    EnemyPartyStats.Add(new AttKeyValue("ad", new AttributeValue(0, -30)));
                }
                break;
            case 3:
                if (!isLateRound)
                {
                    EnemyPartyStats.Add(new AttKeyValue("armor", new AttributeValue(-1, 0)));
                    EnemyPartyStats.Add(new AttKeyValue("cdr", new AttributeValue(0, -20)));
                    EnemyPartyStats.Add(new AttKeyValue("dmg", new AttributeValue(0, -10)));
                }
                break;
        }


        OnEnemyLoad?.Invoke();
    }

    /// <summary>
    /// Copy player party to DuelHeroCards
    /// </summary>
    public void PreparePlayerCards()
    {
        // Player stats are cleared as well because spawning re-adds every item's party stats to
        // this list.
        PlayerHeroes.Clear();
        PlayerPartyStats.Clear();
        
        // One card per party hero, with null for an empty slot, so the list length follows
        // PartyData.Instance.HeroesRework.
        foreach (var hero in PartyData.Instance.HeroesRework)
            PlayerHeroes.Add(hero ? new DuelHeroCard(hero) : null);
    }
}
