using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shows its synergy's tooltip while the pointer is over it.
/// </summary>
public class SynergyTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public SynergyData synergy;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (synergy) TooltipManager.Instance?.SetUpSynergy(synergy, 0);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }
}
