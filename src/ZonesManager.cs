/*
 * Singleton that holds the current zone. Setting it through the property notifies listeners, even
 * when the same zone is set again, while the serialized field changes without notice.
 */
using System;
using UnityEngine;

public class ZonesManager : MonoBehaviour
{
    public static ZonesManager Instance;

    [SerializeField] private ZoneData currentZone;

    public Action OnCurrentZoneChange;

    public ZoneData CurrentZone
    {
        get => currentZone;
        set
        {
            currentZone = value;
            OnCurrentZoneChange?.Invoke();
        }
    }

    private void Awake()
    {
        Instance = this;
    }
}
