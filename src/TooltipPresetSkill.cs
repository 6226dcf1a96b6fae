/// <summary>
/// A skill cell, filled from the skill's title, cooldown and description phrases.
/// </summary>
public class TooltipPresetSkill : TooltipPreset
{
    public string Title;
}
