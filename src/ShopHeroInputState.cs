using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The state of a shop hero's slot: the action picks it (its ShopSelector lights up and holds the
/// controller there) or, pressed again, lets it go, as cancel does.
/// </summary>
public class ShopHeroInputState : InputStateBase
{
    private readonly ShopSelector selector;

    public ShopHeroInputState(GameObject gameObject) : base(gameObject)
    {
        selector = gameObject.GetComponent<ShopSelector>();
    }

    public override void ReceiveInput(InputAction inputAction)
    {
        if (inputAction == InputManager.PlayerControls.ShopActions.Action)
        {
            selector.Activate();
        }
        else if (inputAction == InputManager.PlayerControls.ShopActions.Cancel)
        {
            selector.Deactivate();
        }
    }
}
