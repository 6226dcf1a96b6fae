/*
 * UI choice for one mutation. Pressing it sets that mutation on the selection controller and
 * closes any tooltip. Hovering shows a hero tooltip built from the attached attribute controller.
 * On Start, its image takes a sprite chosen by the current combat zone.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MutationSelection : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private MutationSelectionController mutationSelectionController;
    [SerializeField] private AttributeController attributeController;
    [SerializeField] private int mutation = 1;
    [SerializeField] private TooltipColumnOrder tooltipColumnOrder;
    [SerializeField] private Image mutationImage;

    [SerializeField] private List<Sprite> mutationSprites = new List<Sprite>();

    private void Start()
    {
        // Frost, Deep and Koiland map to sprites 1 to 3, and any other zone keeps sprite 0.
        int spriteIndex = 0;
        switch (CombatManager.Instance.Zone.zoneId)
        {
            case ZoneId.Frost: spriteIndex = 1;break;
            case ZoneId.Deep: spriteIndex = 2;break;
            case ZoneId.Koiland: spriteIndex = 3;break;
        }
        mutationImage.sprite = mutationSprites.SafeIndex(spriteIndex);

    }
    public void OnPointerDown(PointerEventData eventData)
    {
        mutationSelectionController.SetMutation(mutation);
        TooltipManager.Instance?.End();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering during a drag shows no tooltip.
        if (eventData.dragging)
        {
            return;
        }
        TooltipManager.Instance?.BasicSetup();
        TooltipManager.Instance?.SetHeroWithPreset(null, tooltipColumnOrder, attributeController);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }
}
