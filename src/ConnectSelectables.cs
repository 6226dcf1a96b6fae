using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Links a grid of selectables, row by row, for controller navigation.
/// </summary>
public class ConnectSelectables : MonoBehaviour
{
    [SerializeField] private int columns = 6;

    /// <summary>
    /// Gives each selectable its four neighbours; returns the first of the last row, which has no
    /// way down, and the first of the first row, which has no way up.
    /// </summary>
    public (Selectable, Selectable) Connect(List<Selectable> selectables)
    {
        Selectable At(int i) => i >= 0 && i < selectables.Count ? selectables[i] : null;
        for (int i = 0; i < selectables.Count; i++)
        {
            selectables[i].navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = At(i - columns),
                selectOnDown = At(i + columns),
                selectOnLeft = i % columns == 0 ? null : At(i - 1),
                selectOnRight = (i + 1) % columns == 0 ? null : At(i + 1)
            };
        }
        return (At((selectables.Count - 1) / columns * columns), At(0));
    }
}
