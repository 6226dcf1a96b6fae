/*
 * Tracks a quest's progress toward a total and reports when it is done. Subclasses subscribe to a
 * game event in their constructor and call ProgressQuest when an event passes their validators.
 * When the total is reached, the quest unsubscribes and passes itself to
 * QuestManager.CompleteQuest. GetSaveData copies the fields into a QuestSave for persistence.
 */
using System;
using System.Collections.Generic;

[Serializable]
public abstract class QuestData
{
    public string ID;
    public QuestType QuestType;
    public int Reward = 100;
    public int TotalProgress = 1;
    public int CurrentProgress = 0;
    public QuestEventType EventType;
    public List<QuestValidatorSave> ValidatorData = new();

    public abstract void Unsubscribe();

    public virtual void ProgressQuest()
    {
        // Outside duel mode, progress does not advance while achievements are blocked.
        if (!DuelProgressManager.IsGameModeDuel && AchievementManager.Instance.IsBlockedAchievements())
            return;
        CurrentProgress++;

        if (CurrentProgress < TotalProgress) return;

        // Clamps the value so that a display comparing equality with the total sees the quest as
        // complete.
        CurrentProgress = TotalProgress;

        QuestComplete();
    }

    public void QuestComplete()
    {
        Unsubscribe();
        QuestManager.CompleteQuest(this);
    }

    /// <summary>
    /// Drops the event subscription of a quest that is already complete, without reporting it as
    /// completed again.
    /// </summary>
    public void CheckComplete()
    {
        if (CurrentProgress >= TotalProgress)
            Unsubscribe();
    }

    public QuestSave GetSaveData()
    {
        // ValidatorData is assigned by reference, so the save and the quest share one list.
        return new()
        {
            ID = ID,
            QuestType = QuestType,
            Reward = Reward,
            CurrentProgress = CurrentProgress,
            TotalProgress = TotalProgress,
            EventType = EventType,
            ValidatorData = ValidatorData
        };
    }
}
