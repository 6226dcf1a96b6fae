/// <summary>
/// Solo effects go to the hero that holds the item; party effects go to the whole party.
/// </summary>
public enum ItemGroupType
{
    Solo,
    Party
}
