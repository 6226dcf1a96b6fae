/*
 * Builds the hero selection grid and syncs it with the hero manager's lists. On each enable it
 * clears the old cells. It then adds a cell for every possible or removed hero, sorted by synergy,
 * followed by locked cells for locked heroes not already possible. It also sets the title count
 * and wires controller navigation to the continue button. Refresh turns the selection into the
 * manager's active hero list and saves it; it runs on disable and after every toggle or randomize.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HeroPool : MonoBehaviour
{
    [SerializeField]
    private GameObject heroCell;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private GameObject cellsPanel;
    /// <summary>
    /// Filled by AddHero in grid order. HeroCellPool reads it to count selected cells.
    /// </summary>
    [SerializeField]
    public List<HeroCellPool> cells = new List<HeroCellPool>();

    [SerializeField]
    public TMPro.TMP_Text title;

    [SerializeField]
    private Button continueButton;

    private ConnectSelectables connectSelectables;

    private void Awake()
    {
        connectSelectables = this.GetComponent<ConnectSelectables>();
    }

    private void OnEnable()
    {
        // The cells of an earlier enable are dropped, so the grid is built anew.
        foreach (Transform child in cellsPanel.transform) Destroy(child.gameObject);
        cells.Clear();

        List<HeroDataRework> heroDataReworks = HeroDataManager.Instance.possibleHeroes;
        heroDataReworks.AddRange(HeroDataManager.Instance.removedHeroesPool);

        // OrderByDescending puts true before false, so each key pulls matching heroes forward.
        // Names are lowercased and stripped of spaces first, so a first synergy named "Hot Hands"
        // matches "hothands" and sorts ahead of every other group. LINQ sorting is stable, so
        // heroes matching no key keep their list order. The last two keys group by the second
        // synergy.
        foreach (var hero in heroDataReworks.OrderByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("hothands"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("strategist"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("protagonist"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("heavenly"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("shadybusiness"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("frenzy"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("woodlander"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("cold"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("deep"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("yokai"))
            .ThenByDescending(_hero => _hero.HeroSynergies[0].Name.ToLower().Replace(" ", "").StartsWith("mythic"))
            .ThenByDescending(_hero => _hero.HeroSynergies[1].Name.ToLower().Replace(" ", "").StartsWith("tough"))
            .ThenByDescending(_hero => _hero.HeroSynergies[1].Name.ToLower().Replace(" ", "").StartsWith("rusher"))
            .ToList()
        )
        {
            // A hero is shown as selected unless it is recorded in removedHeroesPool.
            AddHero(hero, !HeroDataManager.Instance.removedHeroesPool.Contains(hero), false);
        }

        foreach (var hero in HeroDataManager.Instance.lockedHeroes)
        {
            // Locked heroes that are not already possible get a locked, unselected cell after the
            // sorted ones.
            if (!HeroDataManager.Instance.possibleHeroes.Contains(hero))
                AddHero(hero, false, true);
        }

        int selectedCount = 0;
        foreach (HeroCellPool cell in cells)
        {
            if (cell.selected) selectedCount++;
        }

        title.text = LeanLocalization.GetTranslationText("Shop Heroes") + " ("
            + selectedCount.ToString() + "/" + HeroDataManager.Instance.minimumHeroesInThePool.ToString() + ")";

        // Without ConnectSelectables, the navigation wiring and the unlock check are skipped.
        if (connectSelectables == null) return;

        cells.ForEach(x => x.ScrollRect = scrollRect);

        // Connect links the cells' selectables and returns the edge entries that the continue
        // button's up and down navigation should target.
        var (noDownNavigation, noUpNavigation) = connectSelectables.Connect(cells.Select(x => x.GetComponentInChildren<Selectable>()).ToList());

        Navigation nav = continueButton.navigation;

        nav.selectOnUp = noDownNavigation;
        nav.selectOnDown = noUpNavigation;

        continueButton.navigation = nav;

        HeroDataManager.Instance.CheckUnlockedHeroes();
    }

    public void OnDisable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // Rebuilt from possibleHeroes with locked heroes left out, then saved.
        HeroDataManager.Instance.heroes.Clear();
        foreach (HeroDataRework herodata in HeroDataManager.Instance.possibleHeroes)
        {
            if (!HeroDataManager.Instance.lockedHeroes.Contains(herodata))
                HeroDataManager.Instance.heroes.Add(herodata);
        }

        HeroDataManager.Instance.SaveRemovedHeroes();
    }

    public void AddHero(HeroDataRework _hero, bool _selected, bool _locked)
    {
        // The prefab's component may sit on a child, so it is looked up with
        // GetComponentInChildren.
        var cell = Instantiate(heroCell, cellsPanel.transform).GetComponentInChildren<HeroCellPool>();
        cell.Setup(_hero, _locked);

        if (_selected)
            cell.Select();
        else
            cell.Deselect();

        cell.pool = this;
        cells.Add(cell);
    }

    /// <summary>
    /// Visits every cell once in random order. The first minimumHeroesInThePool unlocked cells
    /// visited are selected, and the rest are deselected. Locked cells are skipped without using up
    /// the count. For example, with 5 cells, one locked, and a minimum of 3, the result is 3
    /// selected and 1 deselected.
    /// </summary>
    public void RandomizePool()
    {
        HeroDataManager.Instance.CheckUnlockedHeroes();
        List<int> remainingIndexes = new List<int>();
        for (int i = 0; i < cells.Count; i++)
        {
            remainingIndexes.Add(i);
        }

        int minimumHeroes = HeroDataManager.Instance.minimumHeroesInThePool;
        foreach (HeroCellPool cell in cells)
        {
            // Pick random index from available indexes
            int randomIndex = remainingIndexes[UnityEngine.Random.Range(0, remainingIndexes.Count)];
            var currentCell = cells[randomIndex];
            if (!currentCell.lockedHero)
            {
                if (minimumHeroes > 0)
                    currentCell.Select();
                else
                    currentCell.Deselect();

                minimumHeroes--;
            }

            remainingIndexes.Remove(randomIndex);
        }

        if (cells.Count > 0)
        {
            // Any cell can update the shared title, since UpdateShopPool counts over all cells.
            cells[0].UpdateShopPool();
        }

        Refresh();
    }

    public void RandomizeSynergyPool()
    {
        HeroDataManager.Instance.CheckUnlockedHeroes();
        // Only first synergies are gathered, and the set removes duplicates, so each synergy is
        // drawn at most once.
        HashSet<SynergyData> synergies = new HashSet<SynergyData>();
        foreach (HeroCellPool cell in cells)
        {
            synergies.Add(cell.data.HeroSynergies[0]);
        }

        // Starts from an empty selection and then adds whole synergy groups.
        cells.ForEach(x => x.Deselect());
        int heroCount = 0;
        // Stops early if the synergies run out before the minimum is met.
        while (heroCount < HeroDataManager.Instance.minimumHeroesInThePool && synergies.Count > 0)
        {
            var synergy = synergies.Random();
            synergies.Remove(synergy);
            // Matches either of a hero's synergies, and selects all unlocked matches even past the
            // minimum. For example, with a minimum of 10 and groups of 4, three groups are
            // selected, giving 12 heroes.
            cells.FindAll(x => x.data.HeroSynergies.Contains(synergy)).ForEach(x =>
            {
                if (!x.lockedHero)
                {
                    heroCount++;
                    x.Select();
                }
            });
        }

        if (cells.Count > 0)
        {
            cells[0].UpdateShopPool();
        }

        Refresh();
    }
}
