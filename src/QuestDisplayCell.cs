/*
 * Fills one UI row for a quest: a localized prompt, the reward, a progress bar, and a counter that
 * becomes a colored completion label when the quest is done.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class QuestDisplayCell : MonoBehaviour
{
    [SerializeField] private TMP_Text questPromptText;
    [SerializeField] private TMP_Text rewardText;
    [SerializeField] private TMP_Text progressCounterText;
    [SerializeField] private Slider progressBar;
    [SerializeField] private Color completedColor = Color.green;

    private QuestData questData;
    
    public void Setup(QuestData questData)
    {
        this.questData = questData;

        // The localization key is built from the quest ID, for example "questPrompt_" followed by
        // the ID.
        questPromptText.text = LeanLocalization.GetTranslationText($"questPrompt_{questData.ID}");

        rewardText.text = $"{LeanLocalization.GetTranslationText("questRewardText")}: {questData.Reward}<sprite=28>";

        // The float cast avoids integer division: 3 of 10 gives 0.3 instead of 0.
        progressBar.value = (float)questData.CurrentProgress / questData.TotalProgress;

        // The completion label appears only when progress equals the total exactly. ProgressQuest
        // clamps to the total, so a completed quest meets this check.
        progressCounterText.text = questData.CurrentProgress == questData.TotalProgress ? (string)new ColoredText(LeanLocalization.GetTranslationText("questCompleteText") + "!", completedColor) : 
            $"{questData.CurrentProgress}/{questData.TotalProgress}";
    }
}
