/// <summary>
/// What kind of unit an entity is: a Normal unit, or a Skill object such as a trap or scrap.
/// Targeters hit only Normal entities.
/// </summary>
public enum EntityType
{
    Normal,
    Skill
}
