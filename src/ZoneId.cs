/// <summary>
/// Identifies a world zone; Noone is the first value and the default.
/// </summary>
public enum ZoneId
{
    Noone,
    Forest,
    Frost,
    Deep,
    Koiland,
    Dreek,
    Halloween
}
