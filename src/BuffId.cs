/// <summary>
/// Buff ids of older content, read by their names.
/// </summary>
public enum BuffId
{
    Frostbite,
    SigilReduction,
    GogglesBuff
}
