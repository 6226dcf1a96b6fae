using UnityEngine;

/// <summary>
/// A column of the shown tooltip, which stacks its cells top down.
/// </summary>
public class TooltipColumnController : MonoBehaviour
{
    private float height;

    public void AddCell(TooltipCell cell)
    {
        var rect = cell.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(0f, -height);
        height += rect.sizeDelta.y;
    }
}
