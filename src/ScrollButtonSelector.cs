/*
 * During gamepad use, scrolls a ScrollRect so the selected entry comes into view, then runs the
 * base selection behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollButtonSelector : SimpleButtonSelector
{
    [SerializeField]
    private Transform movingTransform;

    public ScrollRect ScrollRect;

    private ScrollRect.MovementType originalScroll;

    protected override void Awake()
    {
		if (!movingTransform) movingTransform = transform;
		base.Awake();
	}

	public override void OnSelect(BaseEventData eventData)
	{
        // With the mouse active nothing happens, not even the base sound or state push.
        if (InputManager.IsMouseActive) return;
		Canvas.ForceUpdateCanvases();
        ScrollRect.StopMovement();
		var viewportPosition = ScrollRect.viewport.localPosition;
		var localPosition = movingTransform.localPosition;

        originalScroll = ScrollRect.movementType;
		ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
		// Content y becomes minus the sum of the viewport and item y positions, so viewport y 0
		// and item y -300 put the content at y 300; Unrestricted movement keeps the ScrollRect
		// from pulling it back.
		ScrollRect.content.localPosition = new Vector2(
			ScrollRect.content.localPosition.x,
			-(viewportPosition.y + localPosition.y)
		);

		base.OnSelect(eventData);
	}

	public override void OnDeselect(BaseEventData eventData)
	{
        // The field defaults to Unrestricted, so when OnSelect never recorded a value the movement
        // type is left unchanged.
        if (originalScroll != ScrollRect.MovementType.Unrestricted)
		{
			ScrollRect.movementType = originalScroll;
        }
		base.OnDeselect(eventData);
	}
}
