/// <summary>
/// Which side an effect aims at: enemies, allies, or both.
/// </summary>
public enum TargetType
{
    Enemy,
    Ally,
    All
}
