/*
 * Saved form of one validator. Index selects which validator QuestFactory builds, and Parms holds
 * its string arguments, such as tags.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestValidatorSave
{
    public int Index;
    public List<string> Parms = new();

    public QuestValidatorSave()
    {

    }

    public QuestValidatorSave(int index)
    {
        Index = index;
    }

    public QuestValidatorSave(int index, List<string> parms)
    {
        Index = index;
        // The given list is stored as it is, without being copied.
        Parms = parms;
    }
}
