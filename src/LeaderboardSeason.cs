/*
 * Shows the leaderboard title with the current season from DuelServerComs, set on Start and
 * rebuilt on every coms state change; the state argument is ignored, only its arrival matters.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;

public class LeaderboardSeason : MonoBehaviour {
    [SerializeField] private TMP_Text text;


    private void UpdateText(DuelServerComs.ComsState state) {
        UpdateText();
    }

    private void UpdateText() {
        text.text = $"{LeanLocalization.GetTranslationText("DuelLeaderboard")} {DuelServerComs.CurrentSeason} {LeanLocalization.GetTranslationText("DuelLeaderboardPost")}";
    }

    private void Start() {
        UpdateText();
    }

    private void OnEnable() {
        DuelServerComs.OnComsStateChange += UpdateText;
    }

    private void OnDisable() {
        DuelServerComs.OnComsStateChange -= UpdateText;
    }
}
