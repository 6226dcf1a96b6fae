using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The pointer state of an option control: left and right press its left and right buttons.
/// </summary>
public class ButtonOptionInputState : PointerStateBase
{
    private readonly Button leftButton;
    private readonly Button rightButton;

    public ButtonOptionInputState(GameObject gameObject, Button leftButton, Button rightButton) : base(gameObject)
    {
        this.leftButton = leftButton;
        this.rightButton = rightButton;
    }

    public override void ReceiveInput(InputAction inputAction)
    {
        if (inputAction != InputManager.PlayerControls.ShopActions.Directional) return;
        var x = inputAction.ReadValue<Vector2>().x;
        if (x == 0) return;

        var button = x < 0 ? leftButton : rightButton;
        if (button.interactable) button.onClick.Invoke();
    }
}
