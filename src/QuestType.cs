/// <summary>
/// Two quest kinds, paired in name with QuestManager's OnWin and OnElimination.
/// </summary>
public enum QuestType
{
    WinCon,
    Elimination
}
