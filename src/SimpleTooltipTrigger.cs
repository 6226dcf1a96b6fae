/*
 * Opens a tooltip through TooltipManager while the pointer is over this UI element and closes it
 * when the pointer leaves. The main text is tinted with Color.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class SimpleTooltipTrigger : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] public string TextMain;
    [SerializeField] public Color Color;
    [SerializeField] public string TextBody;
    [SerializeField] public string TextFlavor;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Turns a literal backslash-n in TextFlavor into a line break. A null TextMain is shown as
        // empty.
        TooltipManager.Instance?.SetUp(new ColoredText(TextMain ?? "", Color), "", TextBody,
            TextFlavor.Replace("\\n", "\n"));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }

    public void OnDrop(PointerEventData eventData)
    {
    }
}
