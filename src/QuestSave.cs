/*
 * Serializable snapshot of a quest's fields. GetSaveData writes it, and QuestFactory.Create reads
 * it back.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestSave
{
    public string ID;
    public QuestType QuestType;
    public int Reward = 100;
    public int TotalProgress = 1;
    public int CurrentProgress = 0;
    public QuestEventType EventType;
    public List<QuestValidatorSave> ValidatorData = new();
}
