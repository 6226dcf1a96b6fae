using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One column of a tooltip: its cells in order.
/// </summary>
public class TooltipColumnSetup : MonoBehaviour
{
    public List<TooltipPreset> Presets = new List<TooltipPreset>();
}
