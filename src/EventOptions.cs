/// <summary>
/// The seasonal event the duels are dressed for.
/// </summary>
public enum EventOptions
{
    None,
    Xmas,
    Halloween
}
