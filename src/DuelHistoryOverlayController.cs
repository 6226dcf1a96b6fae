/*
 * Shows the run history in pages of itemsPerPage match slots. Each refresh destroys the old slots
 * and builds new ones from the full history. RefreshDisplay works out maxPage and diffItems (the
 * count on the last partial page), and NextPage reads them to stop on the last page that has
 * entries. The file also defines DuelPartyCard, the record for one run, with its JSON form written
 * as ticks and hero arrays.
 */
using System.Collections.Generic;
using System.Linq;
using DataBaseClasses.FootballScripts.TurnBased;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DuelHistoryOverlayController : MonoBehaviour
{
    [SerializeField] private GameObject panel;
    [SerializeField] private MatchSlotController matchSlot;
    [SerializeField] private Transform slotList;
    [SerializeField] private int itemsPerPage = 10;

    [SerializeField] private int page;
    [SerializeField] private TMP_Text pageText;
    private int totalItems;
    private int maxPage;
    private int diffItems;

    [SerializeField] private GameObject btnNext;
    [SerializeField] private GameObject btnPrev;

    // Start is called before the first frame update
    private void Start()
    {
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        pageText.text = "Page " + (page + 1);
        // Unity's Destroy takes effect at the end of the frame. Each refresh still replaces every
        // slot.
        foreach (Transform t in slotList)
        {
            Destroy(t.gameObject);
        }

        var data = DuelHistoryManager.GetFullRunHistory();
        totalItems = data.Count;
        // Integer division happens before Ceil, so maxPage is a floor. With 25 items at 10 per
        // page, maxPage is 2 and diffItems is 5, giving pages 0 and 1 full and page 2 holding 5.
        // With 20 items, diffItems is 0 and page 2 would be empty.
        maxPage = (int)Mathf.Ceil(totalItems / itemsPerPage);
        diffItems = totalItems - maxPage * itemsPerPage;

        btnNext.SetActive(page < maxPage);
        // On the page before an empty final page, Next is hidden. With 20 items this happens on
        // page 1.
        if (page + 1 == maxPage && diffItems == 0)
            btnNext.SetActive(false);
        btnPrev.SetActive(page > 0);

        var start = page * itemsPerPage;
        var limit = (page + 1) * itemsPerPage;
        // The last page stops after diffItems entries. If diffItems is 0 the loop adds nothing.
        if (page == maxPage)
            limit = (page * itemsPerPage) + diffItems;

        for (var i = start; i < limit; i++)
        {
            var slot = Instantiate(matchSlot, slotList);
            var matchData = data[i];
            
            slot.LoadData(matchData);
        }
    }

    public void NextPage()
    {
        page = Mathf.Min(maxPage, page + 1);
        // Steps back off a final page that would be empty, so page never points past the last
        // entry.
        if (page == maxPage && diffItems == 0)
            page--;

        RefreshDisplay();
    }

    public void PreviousPage()
    {
        page = Mathf.Max(0, page - 1);
        RefreshDisplay();
    }

    public void Activate()
    {
        panel.SetActive(true);
        RefreshDisplay();
    }
}

/// <summary>
/// Record of one finished run: the round reached, the outcome, the UTC time, and both hero lineups,
/// which may hold null entries.
/// </summary>
public class DuelPartyCard
{
    public int Round;
    public bool Victory;
    public System.DateTime Date;
    public List<DuelHeroCard> PlayerHeroes = new();
    public List<DuelHeroCard> EnemyHeroes = new();

    public DuelPartyCard()
    {
    }

    public DuelPartyCard(JToken data)
    {
        if (data.IsNullOrEmpty()) return;

        Round = (int)data["Round"];
        Victory = (bool)data["Victory"];
        // The date round-trips through Ticks. The Kind is not stored, so the loaded value comes
        // back as Unspecified.
        Date = new System.DateTime((long)data["Date"]);

        PlayerHeroes = new List<DuelHeroCard>();
        foreach (var x in (JArray)data["PlayerHeroes"])
        {
            // Null entries are kept as nulls so hero positions still line up with the slot indices
            // used by MatchSlotController.
            if (x.IsNullOrEmpty()) PlayerHeroes.Add(null);
            else PlayerHeroes.Add(new DuelHeroCard(x));
        }

        EnemyHeroes = new List<DuelHeroCard>();
        foreach (var x in (JArray)data["EnemyHeroes"])
        {
            if (x.IsNullOrEmpty()) EnemyHeroes.Add(null);
            else EnemyHeroes.Add(new DuelHeroCard(x));
        }
    }

    public JObject Serialize()
    {
        JObject data = new JObject();
        data.Add("Round", Round);
        data.Add("Victory", Victory);
        data.Add("Date", Date.Ticks);
        data.Add("PlayerHeroes", new JArray(PlayerHeroes.Select(x => x?.Serialize())));
        data.Add("EnemyHeroes", new JArray(EnemyHeroes.Select(x => x?.Serialize())));

        return data;
    }
}
