/// <summary>
/// Win validator payload; CurrentState false stops the win counting as progress.
/// </summary>
public class QuestWinConPayload
{
    public bool CurrentState;
}
