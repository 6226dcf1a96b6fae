/*
 * Variant of SimpleButtonSelector whose selection state is a ReselectStateBase carrying a target
 * object and a frame count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResselectButtonSelector : SimpleButtonSelector
{
    [SerializeField]
    private int skippedFrames = 1;

    [SerializeField]
    private GameObject overrideGameObject;

    /// <summary>
    /// Replaces the base Awake without calling it, so no PointerStateBase is built; the target
    /// falls back to this object when none is assigned.
    /// </summary>
    protected override void Awake()
    {
		if (!overrideGameObject) overrideGameObject = gameObject;

		var cursorOptions = new List<(Sprite Sprite, string Text)>();
		if (TryGetComponent(out ITooltipHaver tooltipHaver))
		{
			cursorOptions.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift"));
		}

		InputState = new ReselectStateBase(gameObject) 
        { 
			OverrideGameObject = overrideGameObject,
			SkippedFrames = skippedFrames,
            Offset = offset,
            CursorOptions = cursorOptions
		};
    }
}
