using UnityEngine;

public class QuestDisplay : MonoBehaviour
{
    [SerializeField] private QuestDisplayCell displayCellRef;

    [SerializeField] private GameObject cellsPanel;

    private void OnEnable()
    {
        // Cells are added on each enable and are never cleared here, so they can accumulate.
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
