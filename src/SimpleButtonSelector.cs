/*
 * Base selector for buttons. Awake builds a PointerStateBase at the gizmo offset and adds a Shift
 * hint only when the object has a tooltip component. Selection pushes that state onto
 * InputManager's stack, and deselection or disabling pops it. Subclasses override Awake to swap
 * the state, and OnSelect or OnDeselect to add behaviour around the base calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SimpleButtonSelector : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	[SerializeField]
	protected Vector3 offset;
    public InputStateBase InputState;

	protected virtual void Awake()
    {
		var cursorOptions = new List<(Sprite Sprite, string Text)>();
		if (TryGetComponent(out ITooltipHaver tooltipHaver))
		{
			cursorOptions.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift"));
		}

		InputState = new PointerStateBase(gameObject) 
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
