using UnityEngine;

public class ZonesManager : MonoBehaviour
{
    public static ZonesManager Instance;

    public ZoneData CurrentZone;

    private void Awake()
    {
        Instance = this;
    }
}
