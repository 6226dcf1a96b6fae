/*
 * Counts eliminations reported by QuestManager. Each one is passed through a chain of validators,
 * and progress advances only if the payload still holds true at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestDataElimination : QuestData
{
    /// <summary>
    /// Not serialized, so QuestFactory rebuilds it from ValidatorData after loading.
    /// </summary>
    [NonSerialized]
    public List<Func<QuestEliminationPayload, QuestEliminationPayload>> Validators = new();

    public QuestDataElimination()
    {
        QuestType = QuestType.Elimination;
        // The instance listens from the moment it is constructed, until Unsubscribe runs.
        QuestManager.OnElimination += OnElimination;
    }

    public void OnElimination(EntityController entityController)
    {
        var payload = new QuestEliminationPayload
        {
            Entity = entityController,
            CurrentState = true
        };

        // Each validator receives the payload returned by the one before it. An empty list leaves
        // CurrentState true.
        payload = Validators.Aggregate(payload, (current, validator) => validator(current));

        if (!payload.CurrentState) return;

        ProgressQuest();
    }

    public override void Unsubscribe()
    {
        QuestManager.OnElimination -= OnElimination;
    }
}
