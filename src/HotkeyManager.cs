using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The objects that a key reaches while something is picked (the party slots, by direction), each
/// with the marker that shows its key. They register while enabled.
/// </summary>
public static class HotkeyManager
{
    private static List<(Component Hotkey, GameObject Marker)> hotkeys = new();

    public static void Register(Component hotkey, GameObject marker)
    {
        hotkeys.Add((hotkey, marker));
    }

    public static void Unregister(Component hotkey)
    {
        hotkeys.RemoveAll(x => x.Hotkey == hotkey);
    }

    /// <summary>
    /// Shows the keys of all but the picked object itself.
    /// </summary>
    public static void ShowHotkeyObjects(GameObject picked)
    {
        foreach (var (hotkey, marker) in hotkeys)
        {
            if (marker) marker.SetActive(hotkey.gameObject != picked);
        }
    }

    public static void HideHotkeyObjects()
    {
        foreach (var (_, marker) in hotkeys)
        {
            if (marker) marker.SetActive(false);
        }
    }

    public static IEnumerable<T> GetHotkeysOfType<T>()
    {
        return hotkeys.Select(x => x.Hotkey).OfType<T>();
    }
}
