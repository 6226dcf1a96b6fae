/*
 * Shows the gold, silver and bronze trophy counts from DuelServerComs, refreshing at Start and
 * each time the server state changes to Connected.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;
using TMPro;

public class DuelTrophies : MonoBehaviour
{
    [SerializeField] TMP_Text goldTrophyText;
    [SerializeField] TMP_Text silverTrophyText;
    [SerializeField] TMP_Text bronzeTrophyText;
    void OnEnable() 
    {
        DuelServerComs.OnComsStateChange += OnServerStateChange;
    }

    void OnDisable()
    {
        DuelServerComs.OnComsStateChange -= OnServerStateChange;
    }

    /// <summary>
    /// Other states are ignored; counts are re-read only on a change to Connected.
    /// </summary>
    void OnServerStateChange(DuelServerComs.ComsState comsState)
    {
        if (comsState != DuelServerComs.ComsState.Connected)
            return;

        UpdateTrophies();
    }

    void Start() 
    {
        UpdateTrophies();
    }

    void UpdateTrophies()
    {
        // With all three counts at zero the layouts are left untouched, so none is activated here.
        if (DuelServerComs.TrophyGold + DuelServerComs.TrophySilver + DuelServerComs.TrophyBronze == 0)
            return;
            
        // Once any count is non-zero all three are shown; e.g. gold 0, silver 2, bronze 0 shows
        // silver at full alpha and the other two dimmed.
        SetTrophy(goldTrophyText, DuelServerComs.TrophyGold);
        SetTrophy(silverTrophyText, DuelServerComs.TrophySilver);
        SetTrophy(bronzeTrophyText, DuelServerComs.TrophyBronze);
    }

    void SetTrophy(TMP_Text trophyText, int value)
    {
        // The count's parent holds both the layout object and the Image whose alpha is changed.
        Transform trophyLayout = trophyText.transform.parent;
        trophyLayout.gameObject.SetActive(true);

        trophyText.text = value.ToString();

        // A zero count stays visible but dimmed to half alpha, with its number hidden; any other
        // count shows at full alpha.
        if (value == 0)
        {
            Image trophyImage = trophyLayout.GetComponent<Image>();
            trophyImage.color = new Color(trophyImage.color.r, trophyImage.color.g, trophyImage.color.b, 0.5f);
            trophyText.text = "";
        }
        else
        {
            Image trophyImage = trophyLayout.GetComponent<Image>();
            trophyImage.color = new Color(trophyImage.color.r, trophyImage.color.g, trophyImage.color.b, 1f);
            trophyText.text = value.ToString();
        }
    }
}
