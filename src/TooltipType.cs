/// <summary>
/// The kind of a tooltip cell, which picks the cell's prefab and how it is filled.
/// </summary>
public enum TooltipType
{
    basic,
    skill,
    skillLocked,
    pet,
    hero,
    item,
    buff
}
