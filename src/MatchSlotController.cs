/*
 * Fills one history row from a DuelPartyCard. It shows the round label coloured by outcome, the
 * date in day-first or month-first order, a crown on victories, and hero portraits matched to
 * slots by position.
 */
using System.Collections.Generic;
using DataBaseClasses.ClassObjects;
using DataBaseClasses.FootballScripts.TurnBased;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MatchSlotController : MonoBehaviour
{
    public List<EndCombatHudHero> SlotPlayerHeroes = new();
    public List<EndCombatHudHero> SlotEnemyHeroes = new();

    public TextMeshProUGUI RoundText;
    public TextMeshProUGUI DateText;
    public bool ReversedDMY;
    public Image CrownImage;

    public void LoadData(DuelPartyCard duelPartyCard)
    {
        var date = duelPartyCard.Date;
        var victory = duelPartyCard.Victory;
        var round = duelPartyCard.Round;
        RoundText.text = $"<color={ColorManager.Instance.GetKeyHex(victory ? "rare" : "unique")}>" +
                         LeanLocalization.GetTranslationText("DuelLevelIndicator") + $" {round}</color>";

        DateText.text = $"{date.Day}/{date.Month}/{date.Year}";
        // When set, this overwrites the day-first text with month/day/year.
        if (ReversedDMY)
        {
            DateText.text = $"{date.Month}/{date.Day}/{date.Year}";
        }

        CrownImage.gameObject.SetActive(victory);

        // Hero i goes to slot i, so each slot list must be at least as long as the card's hero
        // list. Null entries are passed through unchanged.
        for (var i = 0; i < duelPartyCard.PlayerHeroes.Count; i++)
        {
            var heroData = duelPartyCard.PlayerHeroes[i];

            SlotPlayerHeroes[i].SetHeroDuel(heroData);
        }

        for (var i = 0; i < duelPartyCard.EnemyHeroes.Count; i++)
        {
            var heroData = duelPartyCard.EnemyHeroes[i];

            SlotEnemyHeroes[i].SetHeroDuel(heroData);
        }
    }
}
