/// <summary>
/// What kind of unit an entity is; targeters hit only Normal entities.
/// </summary>
public enum EntityType
{
    Normal
}
