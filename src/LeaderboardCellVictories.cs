/*
 * Shows the linked cell's total wins. On hover, or when ShowTooltip is called, it opens a
 * localized tooltip with the active and passive win counts filled in. ShowFilledTooltip replaces
 * each placeholder in the translated text, in order, with the next value from the list.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class LeaderboardCellVictories : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, ITooltipHaver {
    [SerializeField] private LeaderboardCell leaderboardCell;
    [SerializeField] private TMP_Text textDisplay;

    private readonly string textKey = "leaderboard_victory_counter";

    private void Update() {
        // Set each frame, so a reused cell shows its new player's win counts.
        textDisplay.text = leaderboardCell.TotalWins.ToString();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        // Hovering while dragging plays no sound and opens no tooltip.
        if (eventData.dragging) return;
        AudioMenuOpener.Play(Data.SoundType.ButtonSwap);

        List<string> replaceValues = new List<string>() {
            leaderboardCell.ActiveWins.ToString(),
            leaderboardCell.PassiveWins.ToString(),
        };

        ShowFilledTooltip(replaceValues);
    }

    public void OnPointerDown(PointerEventData eventData) {
        TooltipManager.Instance.End();
    }

    public void OnPointerExit(PointerEventData eventData) {
        TooltipManager.Instance.End();
    }

    public void ShowTooltip() {
        TooltipManager.SetControllerPosition(transform.position);

        List<string> replaceValues = new List<string>() {
            leaderboardCell.ActiveWins.ToString(),
            leaderboardCell.PassiveWins.ToString(),
        };

        ShowFilledTooltip(replaceValues);
    }

    public void HideTooltip() {
        TooltipManager.Instance.End();
    }

    private void ShowFilledTooltip(List<string> replaceValues) {
        string text = LeanLocalization.GetTranslationText(textKey);
        text = text.Replace("\r", "");
        int startIdx = 0;
        int replaceCount = 0;
        string finalString = "";
        // A placeholder is a "(...)" followed by one or more "{...}", a lone "{...}" or a lone
        // "(...)". Each whole match takes one value, so "{a} and {b}" with 3 and 5 becomes "3 and
        // 5".
        var match = Regex.Match(text, @"\([^(]+\)({[^{]+})+|{[^{]+}|\([^(]+\)", RegexOptions.Multiline);
        while (match.Success) {
            string replaceValue = replaceValues.SafeIndex(replaceCount);
            replaceCount++;

            // Copies the text between the previous match and this one, then moves startIdx past
            // the match.
            finalString += text[startIdx..match.Index];
            startIdx = match.Index + match.Length;

            finalString += replaceValue;
            match = match.NextMatch();
        }

        // Appends the text after the last match, or the whole text when nothing matched.
        finalString += text[startIdx..text.Length];

        TooltipManager.Instance.SetUp(finalString, "", "", "", 0f);
    }
}
