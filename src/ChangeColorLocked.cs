using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Greys out a tooltip cell whose content is still locked.
/// </summary>
public class ChangeColorLocked : MonoBehaviour
{
    [SerializeField]
    private Graphic[] graphics;

    [SerializeField]
    private Color lockedColor = Color.gray;

    public void SetLocked()
    {
        foreach (var graphic in graphics)
            graphic.color = lockedColor;
    }
}
