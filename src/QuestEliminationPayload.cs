/// <summary>
/// Carries the eliminated entity through validators; CurrentState false blocks progress.
/// </summary>
public class QuestEliminationPayload
{
    public EntityController Entity;
    public bool CurrentState;
}
