/*
 * Spawns one team's units for a duel round and tracks which of them are still alive. In a normal
 * round each PartyOrder slot is spawned from DuelPartyData's cards, scaled by level and equipped
 * with its items, and once all slots are done the side's collected party stats are applied to
 * every spawned hero. In a Nana round the spawner instead instantiates columns of Nana creatures
 * sized by DuelSpawnerHub. Every spawned unit is registered for death tracking, and when the last
 * one dies CombatSpawner is told the duel was lost or won depending on this spawner's team.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;

public class DuelSpawner : MonoBehaviour
{
    [SerializeField] private int team = (int)CombatSpawner.Teams.Allies;

    /// <summary>
    /// aliveEntities shrinks as units die, while spawnedHeroesList and heroesCardList keep four
    /// slots indexed like the party cards.
    /// </summary>
    private readonly List<Health> aliveEntities = new List<Health>();
    private readonly List<EntityController> spawnedHeroesList = new List<EntityController>() { null, null, null, null };
    private readonly List<DuelHeroCard> heroesCardList = new List<DuelHeroCard>() { null, null, null, null };

    public Action<Health> OnUnitDeath;
    public Action<EntityController> OnUnitSpawn;

    /// <summary>
    /// Set by DuelSpawnerHub on Nana turns; Spawn then skips the party entirely.
    /// </summary>
    public bool NanaRound;

    [ContextMenu("Spawn")]
    public void Spawn()
    {
        if (NanaRound)
        {
            SpawnNanas();
            return;
        }

        SpawnParty();
    }

    private void SpawnParty()
    {
        bool noneSpawned = true;

        // Each slot is spawned with addPartyStats true, so every item appends its party stats to
        // the side's list before the loop below applies that list.
        foreach (PartyOrder position in (PartyOrder[])Enum.GetValues(typeof(PartyOrder)))
        {
            if (SpawnAtPosition(position, true) != null)
                noneSpawned = false;
        }

        // Once every item has added its party stats, each spawned hero receives its side's list.
        var partyStats = team == (int)CombatSpawner.Teams.Allies ? DuelPartyData.Instance.PlayerPartyStats : DuelPartyData.Instance.EnemyPartyStats;
        // Every spawned hero receives the whole list, including stats contributed by other heroes'
        // items.
        foreach (var hero in spawnedHeroesList)
            if (hero)
                partyStats.ForEach(hero.GetComponent<AttributeController>().AddAttributeValue);

        // With no hero spawned nothing can die to trigger TeamDefeated, so defeat is reported from
        // a delayed coroutine instead.
        if (noneSpawned)
        {
            StartCoroutine(WickedExtensions.Wait1Frame(() =>
            {
                TeamDefeated();
            }, 1));
        }
    }

    private void SpawnNanas()
    {
        // The arena number modulo 5 picks the zone; for example arena 7 gives 2, which is Deep,
        // and a remainder of 0 falls to the Forest default.
        int zoneIndex = DuelServerComs.CurrentArena % 5;
        ZoneId nanaId;
        switch (zoneIndex)
        {
            default:
                nanaId = ZoneId.Forest;
                break;
            case 1:
                nanaId = ZoneId.Frost;
                break;
            case 2:
                nanaId = ZoneId.Deep;
                break;
            case 3:
                nanaId = ZoneId.Koiland;
                break;
            case 4:
                nanaId = ZoneId.Dreek;
                break;
        }

        // The Halloween duel event overrides the zone chosen from the arena.
        if (EventSetter.Instance.DuelEvent == EventOptions.Halloween)
            nanaId = ZoneId.Halloween;

        var enemies = CombatManager.GetInstance().GetStageNanasWithKey(nanaId);

        // Each key selects the first matching Nana prefab, or null when the stage has none with
        // that key.
        EntityController mn = enemies
            .Where(x => x.Item1 == "mn")
            .Select(x => x.Item2).FirstOrDefault();

        EntityController rn = enemies
            .Where(x => x.Item1 == "rn")
            .Select(x => x.Item2).FirstOrDefault();

        EntityController cn = enemies
            .Where(x => x.Item1 == "cn")
            .Select(x => x.Item2).FirstOrDefault();

        EntityController tn = enemies
            .Where(x => x.Item1 == "tn")
            .Select(x => x.Item2).FirstOrDefault();

        // Index i here matches NanaSpawnData[i], which gives how many copies of toSpawn[i] to
        // place.
        var toSpawn = new List<EntityController>()
        {
            mn, rn, cn, tn
        };

        for (int i = 0; i < DuelSpawnerHub.Instance.NanaSpawnData.Count; i++)
        {
            var column = DuelSpawnerHub.Instance.NanaSpawnData[i];

            // Each Nana type gets its own column x offset: -1, 3, 2 and 0 for indices 0 to 3.
            var horizontalOffset = (i == 0 ? -1 : i == 1 ? 3 : i == 2 ? 2 : 0);
            // The column starts at (column - 1) / 2 and steps down by 1, centring it on the
            // spawner; for example 5 units sit at 2, 1, 0, -1 and -2.
            var verticalOffset = (column - 1f) / 2f;
            var verticalDecreaser = 1f;

            for (int j = 0; j < column; j++)
            {
                var nana = Instantiate(toSpawn[i], transform.position + new Vector3(horizontalOffset, verticalOffset), Quaternion.Euler(0, 0, 180));
                
                // Nanas take the Enemies_Biomancer team rather than this spawner's team field.
                nana.SetTeam(CombatSpawner.Teams.Enemies_Biomancer, true);

                var hp = nana.GetComponent<Health>();
                RegisterEntity(hp);

                // The hub's controller carries the per-turn boosts set in SetUpNanaRound, applied
                // once to each Nana.
                nana.GetComponent<AttributeController>().AddFullAttributes(DuelSpawnerHub.Instance.NanaAttributeController, 1);

                verticalOffset -= verticalDecreaser;
            }
        }
    }

    public void RegisterEntity(Health health)
    {
        aliveEntities.Add(health);
        // The subscription lets OnEntityDeath drop the unit from the alive list and check for team
        // defeat.
        health.OnDiedEvent += OnEntityDeath;
    }

    private void OnEntityDeath(Health health)
    {
        aliveEntities.Remove(health);
        OnUnitDeath?.Invoke(health);

        // Only the death of the last registered unit reports defeat.
        if (!aliveEntities.IsEmpty())
            return;

        TeamDefeated();
    }

    /// <summary>
    /// Get a list with the <see cref="Health"/> script of all alive entities.
    /// </summary>
    /// <returns></returns>
    public List<Health> GetRegisteredEntities()
    {
        // Returns the internal list itself, which keeps changing as units die.
        return aliveEntities;
    }

    /// <summary>
    /// Called when this spawner's team is defeated.
    /// </summary>
    private void TeamDefeated()
    {
        // The allied side running out of units is a loss; the enemy side running out is a win.
        if (team == (int)CombatSpawner.Teams.Allies)
            CombatSpawner.Instance.DuelLose();
        else
            CombatSpawner.Instance.DuelWin();
    }

    public EntityController GetSpawnedHeroAtPosition(int position)
    {
        // Positions outside the four slots return null instead of throwing.
        if (position < 0 || position >= spawnedHeroesList.Count)
            return null;

        return spawnedHeroesList[position];
    }

    public List<EntityController> GetSpawnedHeroList()
    {
        return spawnedHeroesList;
    }

    public DuelHeroCard GetHeroCardAtPosition(int position)
    {
        if (position < 0 || position >= heroesCardList.Count)
            return null;

        return heroesCardList[position];
    }

    public EntityController SpawnAtPosition(int position, bool addPartyStats)
    {
        return SpawnAtPosition((PartyOrder)position, addPartyStats);
    }



    public EntityController SpawnAtPosition(PartyOrder position, bool addPartyStats)
    {
        int index = (int)position;
        // The card is cached even when null so that GetHeroCardAtPosition reports empty slots as
        // well.
        var heroCard = (team == (int)CombatSpawner.Teams.Allies ? DuelPartyData.Instance.PlayerHeroes : DuelPartyData.Instance.EnemyHeroes)[index];

        heroesCardList[index] = heroCard;

        if (heroCard == null)
            return null;

        var hero = HeroDataManager.Instance.GetHeroByID(heroCard.ID);
        // The angle is 90 times the slot, plus 180 for enemies, so each enemy faces its allied
        // counterpart; the slot 0 ally uses 0 and the slot 0 enemy 180, placed 1.5 units from the
        // spawner.
        var position3D = (Vector3)GMTK.Utilities.HelperExtras.GetNormalizedCircularPosition(90 * (index + (team == (int)CombatSpawner.Teams.Allies ? 0 : 2)));
        string positionTag = position.ToString().ToLower();
        Vector3 spawnPosition = transform.position + position3D.normalized * 1.5f;
        var spawned = Instantiate(hero.DuelPrefab, spawnPosition, team == (int)CombatSpawner.Teams.Allies ? Quaternion.identity : Quaternion.Euler(0, 0, 180), null);

        spawned.SetTeam(team, true);
        spawned.DefinePartyDataPosition(index);
        // The lower-case slot name is appended after the hero prefab's own tags.
        spawned.Tags = new List<string>(hero.GetComponent<EntityController>().Tags) { positionTag } ;

        spawnedHeroesList[index] = spawned;

        var hp = spawned.GetComponent<Health>();
        hp.IsHero = true;
        RegisterEntity(hp);

        var att = spawned.GetComponent<AttributeController>();
        att.SetLevel(heroCard.Level - 1);

        // Each level above 1 adds LevelArmorFactor armor; for example a level 3 card adds twice
        // the factor.
        att.AddAttributeValue("armor", new AttributeValue(DuelProgressManager.LevelArmorFactor * (heroCard.Level - 1), 0));

        // Requires a starting "hp" entry, since First throws without one; the added flat amount is
        // hp * BaseHealthFactor - hp, so with hp 100 and a factor of 1.5 it adds 50.
        var healthInfo = att.GetStartingKeyValues().Where(x => x.Key == "hp").First().Value;
        AttributeValue hpUp = new AttributeValue(healthInfo.Value * DuelProgressManager.BaseHealthFactor, 0);
        hpUp.Flat -= healthInfo.Value;

        att.AddAttributeValue("hp", hpUp);

        // A level 3 cyclops takes a separate equip path that forges one basic item.
        if (heroCard.ID == "cyclops" && heroCard.Level == 3)
        {
            EquipItemsCyclops(addPartyStats, heroCard, spawned, att);
        }
        else
        {
            EquipItems(addPartyStats, heroCard, spawned);
        }


        // Restores the biomancer meta saved by DuelHeroCard, skipping keys that are absent.
        if (heroCard.ID == "biomancer")
        {
            if (heroCard.Meta["bioMut"] != null)
                att.AddAttributeValue("KrasisMutation", new AttributeValue((int)heroCard.Meta["bioMut"], 0));

            if (heroCard.Meta["bioRegion"] != null)
                att.AddAttributeValue("KrasisMutationZone", new AttributeValue((int)heroCard.Meta["bioRegion"], 0));
        }



        // Only enemy heroes take the card's skin as an override.
        if (team != (int)CombatSpawner.Teams.Allies)
            spawned.GetComponent<SkinController>().SkinIndexOverride = heroCard.Skin;


        OnUnitSpawn?.Invoke(spawned);

        return spawned;
    }




    private void EquipItems(bool addPartyStats, DuelHeroCard heroCard, EntityController heroEntity)
    {
        // Null or unknown item IDs are skipped, and an item with a duel override is replaced by
        // it.
        foreach (string itemId in heroCard.Items)
        {
            if (itemId == null)
                continue;

            var item = ItemManager.Instance.GetItemByID(itemId);

            if (item == null)
            {
                print("Item not found: " + itemId);
                continue;
            }

            if (item.HasDuelOverride)
                item = item.DuelOverride;

            var itemAttributes = item.EquipItemDuel(heroEntity);

            // With addPartyStats false the item still equips on the hero, but its party stats are
            // not collected.
            if (addPartyStats)
                (team == (int)CombatSpawner.Teams.Allies ? DuelPartyData.Instance.PlayerPartyStats : DuelPartyData.Instance.EnemyPartyStats).AddRange(itemAttributes);

            var skill = item.GetSkill();
            if (skill)
            {
                // Item skills are instantiated as children of the hero and activated.
                var instSkill = Instantiate(skill, heroEntity.transform);
                instSkill.SetActive(true);
            }
        }
    }

    private void EquipItemsCyclops(bool addPartyStats, DuelHeroCard heroCard, EntityController heroEntity, AttributeController characterAttributes)
    {
        // Null placeholders keep this list aligned with the card's item positions, so the chosen
        // index refers to the card slot.
        List<ItemData> items = new List<ItemData>();

        foreach (string itemId in heroCard.Items)
        {
            if (itemId == null)
            {
                items.Add(null);
                continue;
            }

            var item = ItemManager.Instance.GetItemByID(itemId);

            if (item == null)
            {
                print("Item not found: " + itemId);
                items.Add(null);
                continue;
            }

            if (item.HasDuelOverride)
                item = item.DuelOverride;

            items.Add(item);
        }

        int chosenBasicIndex = -1;
        List<int> basicIndexes = new List<int>();

        for (int i = 0; i < items.Count; i++)
            if (items[i] != null && items[i].IsBasic)
                basicIndexes.Add(i);

        // One basic item is picked from basicIndexes and equipped through EquipItemDuelCyclops;
        // all others use the normal path.
        if (!basicIndexes.IsEmpty())
            chosenBasicIndex = basicIndexes.Random();

        for (int i = 0; i < items.Count; i++)
        {
            var item = items[i];

            if (item == null)
                continue;

            var itemAttributes = chosenBasicIndex == i ? item.EquipItemDuelCyclops(heroEntity) : item.EquipItemDuel(heroEntity);

            if (addPartyStats)
                (team == (int)CombatSpawner.Teams.Allies ? DuelPartyData.Instance.PlayerPartyStats : DuelPartyData.Instance.EnemyPartyStats).AddRange(itemAttributes);

            var skill = item.GetSkill();
            if (skill)
            {
                var instSkill = Instantiate(skill, heroEntity.transform);
                instSkill.SetActive(true);
            }
        }

        // Stores the chosen index plus one, so 0 means no basic item was forged and 1 means the
        // first card slot.
        characterAttributes.AddAttributeValue("cyclopsForged", new AttributeValue(chosenBasicIndex + 1, 0));

    }
}
