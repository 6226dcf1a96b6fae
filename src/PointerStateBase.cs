using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state of an object the controller has selected: the controller cursor points at it, moved
/// by Offset, and lists its button hints; an object with a tooltip shows it meanwhile. With the
/// mouse active nothing is drawn.
/// </summary>
public class PointerStateBase : InputStateBase
{
    public Vector3 Offset;

    /// <summary>
    /// The hints: each a button's sprite and the phrase key of what it does.
    /// </summary>
    public List<(Sprite Sprite, string Text)> CursorOptions = new List<(Sprite Sprite, string Text)>();

    private bool shown;

    public PointerStateBase(GameObject gameObject) : base(gameObject)
    {
    }

    public override void Enter()
    {
        if (InputManager.IsMouseActive) return;
        shown = true;

        var cursor = CursorController.Instance;
        if (cursor)
        {
            cursor.gameObject.SetActive(true);
            cursor.transform.position = GameObject.transform.position + Offset;
            cursor.SetUp(CursorOptions);
        }
        if (GameObject.TryGetComponent(out ITooltipHaver tooltipHaver)) tooltipHaver.ShowTooltip();
    }

    public override void Exit()
    {
        if (!shown) return;
        shown = false;

        if (CursorController.Instance) CursorController.Instance.gameObject.SetActive(false);
        if (GameObject.TryGetComponent(out ITooltipHaver tooltipHaver)) tooltipHaver.HideTooltip();
    }

    /// <summary>
    /// Replaces the hints, redrawing them when the cursor is on this object.
    /// </summary>
    public void RedrawOptions(List<(Sprite Sprite, string Text)> options)
    {
        CursorOptions = options;
        if (shown && CursorController.Instance) CursorController.Instance.SetUp(options);
    }
}
