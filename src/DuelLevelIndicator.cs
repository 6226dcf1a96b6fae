/*
 * Writes the localized duel level label followed by the current turn out of MaxTurns, e.g. "3/10",
 * once at Start.
 */
using UnityEngine;
using TMPro;
using Lean.Localization;

public class DuelLevelIndicator : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI textBox;

    private void Start() 
    {
        textBox.text = $"{LeanLocalization.GetTranslationText("DuelLevelIndicator")} {DuelProgressManager.CurrentTurn}/{DuelProgressManager.MaxTurns}";
    }
}
