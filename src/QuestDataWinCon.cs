/*
 * Counts wins reported by QuestManager. Each win passes through the validator chain first, and
 * progress advances only if CurrentState stays true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestDataWinCon : QuestData
{
    public List<Func<QuestWinConPayload, QuestWinConPayload>> Validators = new();

    public QuestDataWinCon()
    {
        QuestType = QuestType.WinCon;
        QuestManager.OnWin += OnWin;
    }

    private void OnWin()
    {
        var payload = new QuestWinConPayload
        {
            CurrentState = true
        };

        // Validators run in list order, and each one can overwrite the verdict of the ones before
        // it.
        payload = Validators.Aggregate(payload, (current, validator) => validator(current));

        if (!payload.CurrentState) return;

        ProgressQuest();
    }

    public override void Unsubscribe()
    {
        QuestManager.OnWin -= OnWin;
    }
}
