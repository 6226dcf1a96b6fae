using UnityEngine;

public class QuestDisplay : MonoBehaviour
{
    [SerializeField] private QuestDisplayCell displayCellRef;

    [SerializeField] private GameObject cellsPanel;

    private void OnEnable()
    {
        // The cells of an earlier enable are dropped, so each quest is shown once.
        foreach (Transform child in cellsPanel.transform) Destroy(child.gameObject);
        foreach (var quest in QuestManager.ActiveQuests)
        {
            AddCell(quest);
        }
    }

    private void AddCell(QuestData questData)
    {
        var displayCell = Instantiate(displayCellRef, cellsPanel.transform);
        displayCell.Setup(questData);
    }
}
