/*
 * Decides which heroes are offered and keeps the per-run hero list. Awake builds a pool of every
 * hero except the one with ID "king" and makes the first instance a persistent singleton. Start
 * seeds the lists and waits three frames. It then loads the run pool from the save manager and
 * rebuilds the hero lists, and it repeats both whenever the game mode changes. CheckUnlockedHeroes
 * merges defaults, achievement or zone unlocks and the removed heroes stored in PlayerPrefs into
 * heroes and possibleHeroes, topping them up to a minimum size. The run pool is drawn from
 * UnlockedHeroes and written back through GetSavableData under a key that depends on the game
 * mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class HeroDataManager : MonoBehaviour, IWickedSaveable
{
    /// <summary>
    /// Prefix for the per-hero PlayerPrefs keys; each key is this prefix plus the hero ID, so duel
    /// and normal mode keep separate removed sets.
    /// </summary>
    private string PlayerPrefKey
    {
        get
        {
            if (DuelProgressManager.IsGameModeDuel)
            {
                return "removedHeroDuel";
            }
            else
            {
                return "removedHero";
            }
        }
    }
    [SerializeField]
    bool onlyStandard;

    [SerializeField]
    public List<UnlockableHero> unlockableHeroes = new();
    public List<HeroDataRework> allHeroPool = new();
    [SerializeField]
    public List<HeroDataRework> heroes = new List<HeroDataRework>();
    private List<HeroDataRework> allButKingHeroPool = new();
    public List<HeroDataRework> removedHeroesPool = new();
    public List<HeroDataRework> possibleHeroes = new();

    [SerializeField] List<HeroDataRework> defaultHeroes = new List<HeroDataRework>();
    public List<HeroDataRework> UnlockedHeroes { get; set; } = new List<HeroDataRework>();

    [SerializeField]
    public List<HeroDataRework> lockedHeroes = new List<HeroDataRework>();

    public int minimumHeroesInThePool = 12;
    public static HeroDataManager Instance;
    private void Awake()
    {
        // Removed-hero loading, saving and the duel pool all iterate this list, so the hero with
        // ID "king" is never stored as removed and never offered in duel mode.
        allButKingHeroPool = new List<HeroDataRework>(allHeroPool.Where(x => x.ID != "king"));
        // A second copy destroys its own object; the first stays across scene loads and is reached
        // through Instance.
        if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    IEnumerator Start()
    {
        foreach (var hero in heroes)
        {
            possibleHeroes.Add(hero);
        }
        UnlockedHeroes.AddRange(defaultHeroes);
        // Unlockable heroes not already in the serialized heroes list start out locked.
        foreach (var unlocker in unlockableHeroes)
        {
            if (!possibleHeroes.Contains(unlocker.Hero))
            {
                lockedHeroes.Add(unlocker.Hero);
            }
        }

        // Three frames pass before save data is read; LoadAndRegister just returns if no save
        // manager instance exists by then.
        yield return null;
        yield return null;

        yield return null;
        LoadAndRegister();
        CheckUnlockedHeroes();
        // A mode change switches both the save key and the PlayerPrefs prefix, so the run pool and
        // the hero lists are reloaded for the new mode.
        DuelProgressManager.OnGameModeChange += (_) =>
        {
            LoadAndRegister();
            CheckUnlockedHeroes();
        };
    }
    public void LoadRemovedHeroes()
    {
        removedHeroesPool.Clear();
        foreach (var hero in allButKingHeroPool)
        {
            // A missing key yields the passed default, which does not count; any stored value
            // marks the hero as removed.
            if (PlayerPrefs.GetString(PlayerPrefKey + hero.ID, "") != "")
            {
                removedHeroesPool.Add(hero);
            }
        }
    }

    public void SaveRemovedHeroes()
    {
        foreach (var hero in allButKingHeroPool)
        {
            // Heroes not in removedHeroesPool have their key deleted, so restoring a hero is
            // persisted too; SaveAll then writes the save-manager data.
            if (removedHeroesPool.Contains(hero))
            {
                PlayerPrefs.SetString(PlayerPrefKey + hero.ID, hero.ID);
            }
            else
            {
                PlayerPrefs.DeleteKey(PlayerPrefKey + hero.ID);
            }
        }
        WickedSaveManager.Instance.SaveAll();
    }

    public void CheckUnlockedHeroes()
    {
        // Duel mode unlocks every hero except king and locks none, then subtracts the removed
        // ones.
        if (DuelProgressManager.IsGameModeDuel)
        {
            heroes = new List<HeroDataRework>(allButKingHeroPool);
            possibleHeroes = new List<HeroDataRework>(allButKingHeroPool);
            UnlockedHeroes = new List<HeroDataRework>(allButKingHeroPool);
            lockedHeroes.Clear();
            LoadRemovedHeroes();
            foreach (var removedHero in removedHeroesPool)
            {
                heroes.Remove(removedHero);
                possibleHeroes.Remove(removedHero);
            }
            // Tops the pool back up from the front of removedHeroesPool. Example: with 10 possible
            // heroes, a minimum of 12 and 5 removed, the loop runs twice (10 < 12, 11 < 12), so
            // two heroes return and three stay removed. Returned heroes leave removedHeroesPool
            // only in memory; PlayerPrefs keeps them until SaveRemovedHeroes runs.
            int duelHeroCount = possibleHeroes.Count;
            for (int i = 0; duelHeroCount + i < minimumHeroesInThePool && removedHeroesPool.Count > 0; i++)
            {
                heroes.Add(removedHeroesPool[0]);
                possibleHeroes.Add(removedHeroesPool[0]);
                removedHeroesPool.RemoveAt(0);
            }
        }
        else
        {
            // Normal mode restarts from defaultHeroes, so unlocks from an earlier call or mode are
            // dropped and evaluated again.
            UnlockedHeroes = new List<HeroDataRework>(defaultHeroes);
            heroes.Clear();
            foreach (var hero in defaultHeroes)
            {
                heroes.Add(hero);
            }

            possibleHeroes.Clear();
            foreach (var hero in defaultHeroes)
            {
                possibleHeroes.Add(hero);
            }
            foreach (var unlocker in unlockableHeroes)
            {
                // These checks break rather than continue, so an entry with an out-of-range
                // AchievementIndex also stops the scan for every entry after it.
                if (onlyStandard) break;
                if (!AchievementManager.Instance) break;
                if (unlocker.AchievementIndex >= AchievementManager.Instance.AchievementsDataList.Count) break;

                // && binds tighter than ||, so a hero unlocks when its achievement has any
                // progress, or when the current zone is its target and it isn't flagged as a third
                // hero.
                if (AchievementManager.Instance.AchievementsDataList[unlocker.AchievementIndex].Progress > 0
                || MapGlobalInfo.zone == unlocker.ZoneTarget && !unlocker.IsThirdHero)
                {
                    if (!heroes.Contains(unlocker.Hero))
                    {
                        heroes.Add(unlocker.Hero);
                    }
                    if (!possibleHeroes.Contains(unlocker.Hero))
                    {
                        possibleHeroes.Add(unlocker.Hero);
                    }
                    if (lockedHeroes.Contains(unlocker.Hero))
                    {
                        lockedHeroes.Remove(unlocker.Hero);
                    }
                    if (!UnlockedHeroes.Contains(unlocker.Hero))
                    {
                        UnlockedHeroes.Add(unlocker.Hero);
                    }
                }
                else
                {
                    if (heroes.Contains(unlocker.Hero))
                    {
                        heroes.Remove(unlocker.Hero);
                    }
                    if (possibleHeroes.Contains(unlocker.Hero))
                    {
                        possibleHeroes.Remove(unlocker.Hero);
                    }
                    if (removedHeroesPool.Contains(unlocker.Hero))
                    {
                        removedHeroesPool.Remove(unlocker.Hero);
                    }
                }
            }
            // Removed heroes are applied after unlocks, so a removed hero stays out even if it was
            // just unlocked, unless the top-up below brings it back.
            LoadRemovedHeroes();
            foreach (var removedHero in removedHeroesPool)
            {
                if (heroes.Contains(removedHero))
                {
                    heroes.Remove(removedHero);
                }
                if (possibleHeroes.Contains(removedHero))
                {
                    possibleHeroes.Remove(removedHero);
                }
            }
            int heroCount = possibleHeroes.Count;
            for (int i = 0; heroCount + i < minimumHeroesInThePool && removedHeroesPool.Count > 0; i++)
            {
                heroes.Add(removedHeroesPool[0]);
                possibleHeroes.Add(removedHeroesPool[0]);
                removedHeroesPool.RemoveAt(0);
            }
            // Removed zone heroes with no achievement progress are put back while the current zone
            // is their target, so they can't be removed inside that zone.
            foreach (var unlocker in unlockableHeroes)
            {
                if (onlyStandard) break;
                if (!AchievementManager.Instance) break;
                if (unlocker.AchievementIndex >= AchievementManager.Instance.AchievementsDataList.Count) break;
                if (!removedHeroesPool.Contains(unlocker.Hero)) continue;
                if (AchievementManager.Instance.AchievementsDataList[unlocker.AchievementIndex].Progress <= 0
                && MapGlobalInfo.zone == unlocker.ZoneTarget && !unlocker.IsThirdHero)
                {
                    if (!heroes.Contains(unlocker.Hero))
                    {
                        heroes.Add(unlocker.Hero);
                    }
                    if (!possibleHeroes.Contains(unlocker.Hero))
                    {
                        possibleHeroes.Add(unlocker.Hero);
                    }
                    removedHeroesPool.Remove(unlocker.Hero);
                }
            }
        }
    }

    public HeroDataRework GetHeroByName(string heroName)
    {
        foreach (var hero in heroes)
        {
            // Spaces are stripped and both sides lower-cased, so "Fire Mage" matches "firemage".
            // Only the current heroes list is searched, and heroName must not be null.
            if (hero.Name.Replace(" ", "").ToLower() == heroName.Replace(" ", "").ToLower())
            {
                return hero;
            }
        }
        return null;
    }

    /// <summary>
    /// Searches every hero, not only the current pools; returns null when no ID matches.
    /// </summary>
    public HeroDataRework GetHeroByID(string id) => allHeroPool.Where(x => x.ID == id).FirstOrDefault();
    public HeroDataRework GetHeroByIndex(int index) => allHeroPool.SafeIndex(index);

    public List<string> RunHeroPool = new List<string>();

    public void GenerateRunHeroPool()
    {
        List<string> runHeroPool = new List<string>();

        List<string> bannedList = new List<string>();

        // Takes up to six unlocked heroes whose Zone is ZoneId.Noone, in random order by sorting
        // on a random key; with fewer such heroes, all of them are taken.
        IEnumerable<string> randomHeroIds = UnlockedHeroes.Where(x => x.Zone == ZoneId.Noone).Where(x => !bannedList.Contains(x.ID)).OrderBy(x => UnityEngine.Random.value).Take(6).Select(x => x.ID);

        runHeroPool.AddRange(randomHeroIds);

        if (ZonesManager.Instance && ZonesManager.Instance.CurrentZone)
        {
            var currentZoneId = ZonesManager.Instance.CurrentZone.zoneId;
            // Adds every unlockable hero that targets the current zone, after the random six,
            // whether or not it is unlocked.
            foreach (var zoneHero in unlockableHeroes.Where<UnlockableHero>(x => x.ZoneTarget == currentZoneId).Select(x => x.Hero))
            {
                runHeroPool.Add(zoneHero.ID);
            }
        }
        // Replaces rather than merges, so any earlier run pool is discarded.
        RunHeroPool = runHeroPool;
    }
    List<string> savedRunHeroPool = new List<string>();
    public void LoadRunHeroes()
    {
        // With nothing saved for this mode a fresh pool is generated. Otherwise RunHeroPool
        // becomes the same list object as savedRunHeroPool.
        if (savedRunHeroPool.IsEmpty())
        {
            GenerateRunHeroPool();
            return;
        }

        RunHeroPool = savedRunHeroPool;
    }

    /// <summary>
    /// Separate save entries for duel and normal mode, matching the split PlayerPrefs prefix.
    /// </summary>
    public string GetKey()
    {
        if (DuelProgressManager.IsGameModeDuel)
        {
            return "DuelHeroDataManager";
        }
        return "HeroDataManager";
    }
    public void LoadAndRegister()
    {
        if (!WickedSaveManager.Instance)
        {
            return;
        }
        // Registration happens on every call, including each game mode change.
        WickedSaveManager.Instance.RegisterSaveable(this);
        // Missing save data leaves an empty object, so the saved pool starts empty.
        JObject token = new();
        if (WickedSaveManager.Instance.Data.TryGetValue(GetKey(), out var storedData))
        {
            token = (JObject)storedData;
        }
        // Reset before reading, so a pool loaded for the other mode doesn't linger when this mode
        // has none saved.
        savedRunHeroPool = new List<string>();
        if (token.TryGetValue(nameof(savedRunHeroPool), out var storedPool))
        {
            savedRunHeroPool = storedPool.ToObject<List<string>>();
        }
    }

    public Newtonsoft.Json.Linq.JObject GetSavableData()
    {
        JObject dataToSave = new JObject();

        // After this line savedRunHeroPool refers to the current run pool, so a later
        // LoadRunHeroes keeps that pool instead of generating a new one.
        savedRunHeroPool = RunHeroPool;
        JArray jArray = new JArray(savedRunHeroPool);
        // The key comes from nameof, the same name LoadAndRegister reads, so renaming the field
        // changes the save key and leaves older data unread.
        dataToSave.Add(nameof(savedRunHeroPool), jArray);
        return dataToSave;
    }
}

/// <summary>
/// Inspector-configured link between a hero and its unlock conditions.
/// </summary>
[System.Serializable]
public class UnlockableHero
{
    public HeroDataRework Hero;
    public ZoneId ZoneTarget;
    /// <summary>
    /// Defaults to true, which disables the zone-based unlock in CheckUnlockedHeroes until it is
    /// cleared.
    /// </summary>
    public bool IsThirdHero = true;
    /// <summary>
    /// Index into AchievementManager's AchievementsDataList; any progress above zero unlocks the
    /// hero.
    /// </summary>
    public int AchievementIndex;
}
