using UnityEngine;

/// <summary>
/// A world zone as the zone and combat managers hold it.
/// </summary>
public class ZoneData : ScriptableObject
{
    public ZoneId zoneId;
}
