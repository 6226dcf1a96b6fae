/*
 * Gives a Slider its own input state. Awake wraps the assigned slider in a SliderInputState at the
 * gizmo offset. Selection plays the popup sound and pushes that state onto InputManager's stack,
 * and deselection or disabling pops it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SliderSelector : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	[SerializeField]
	private Vector3 offset;
	public InputStateBase InputState;

	[SerializeField]
	private Slider slider;

	private void Awake()
    {
		var cursorOptions = new List<(Sprite Sprite, string Text)>();
		// The cursor shows the Shift hint only when a tooltip component is on this object.
		if (TryGetComponent(out ITooltipHaver tooltipHaver))
		{
			cursorOptions.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift"));
		}

		InputState = new SliderInputState(gameObject, slider) 
        { 
            Offset = offset,
            CursorOptions = cursorOptions
		};
    }

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position + offset, 0.2f);
	}

    private void OnDisable()
	{
		InputManager.RemoveState(InputState);
	}

	public virtual void OnSelect(BaseEventData eventData)
	{
		AudioMenuOpener.Play(Data.SoundType.UIPopupOpen);
		InputManager.AddState(InputState);
	}

	public virtual void OnDeselect(BaseEventData eventData)
	{
		InputManager.RemoveState(InputState);
	}
}
