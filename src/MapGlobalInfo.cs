/// <summary>
/// Where the run stands on the map: the zone, the layer reached and the loop.
/// </summary>
public static class MapGlobalInfo
{
    public static ZoneId zone = ZoneId.Noone;
    public static int actualLayer;
    public static int currentLoop;
}
