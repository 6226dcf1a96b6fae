/// <summary>
/// Whether a quest belongs to the standing set or to a seasonal event.
/// </summary>
public enum QuestEventType
{
    Standard,
    Seasonal
}
