using UnityEngine;

/// <summary>
/// One cell of a tooltip column: its kind, whether it is hidden, and the attributes it reads
/// instead of the column's.
/// </summary>
public class TooltipPreset : MonoBehaviour
{
    public TooltipType Preset;
    public bool Hidden;

    [SerializeField]
    private AttributeController attOverride;

    public AttributeController GetAttOverride() => attOverride;
}
