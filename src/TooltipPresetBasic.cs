/// <summary>
/// A cell filled from a phrase key and its "1", "2" and "3" phrases.
/// </summary>
public class TooltipPresetBasic : TooltipPreset
{
    public string TooltipKey;
}
