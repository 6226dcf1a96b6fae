/*
 * Gives a selectable object a left/right option input state. Awake builds a ButtonOptionInputState
 * from the two buttons and the cursor offset. Selecting the object plays the popup sound and
 * pushes that state onto InputManager's stack, and deselecting or disabling it pops the state
 * again. Awake reads InputManager.PlayerControls, so the InputManager's Awake must already have
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonOptionSelector : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	[SerializeField]
	private Button leftButton;

	[SerializeField]
	private Button rightButton;

	[SerializeField]
	private Vector3 offset;

	public InputStateBase InputState;

	private void Awake()
    {
		var cursorOptions = new List<(Sprite Sprite, string Text)>();
		// The cursor offers the Shift hint only when a tooltip component sits on the same object;
		// otherwise its option list stays empty.
		if (TryGetComponent(out ITooltipHaver tooltipHaver))
		{
			cursorOptions.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift"));
		}

		InputState = new ButtonOptionInputState(gameObject, leftButton, rightButton) 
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
