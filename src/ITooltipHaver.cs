/// <summary>
/// A selectable that can show its tooltip while the controller has it selected.
/// </summary>
public interface ITooltipHaver
{
    void ShowTooltip();
    void HideTooltip();
}
