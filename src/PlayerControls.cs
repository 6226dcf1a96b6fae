/*
 * Groups named input actions into two maps, UI and ShopActions, each created once per
 * PlayerControls instance. Enable switches on every action of both maps; an action delivers no
 * input until it has been enabled.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the engine generates them from the input-actions asset: the UI map
/// and the shop's controller actions.
/// </summary>
public class PlayerControls
{
    public UIActions UI { get; } = new UIActions();
    public ShopActionsActions ShopActions { get; } = new ShopActionsActions();

    /// <summary>
    /// Enables UI first, then ShopActions; calling it again leaves already enabled actions enabled.
    /// </summary>
    public void Enable()
    {
        UI.Enable();
        ShopActions.Enable();
    }

    public class UIActions
    {
        public readonly InputAction Navigate = new InputAction("Navigate");
        public readonly InputAction Point = new InputAction("Point");
        /// <summary>
        /// This Pause is a separate object from ShopActions.Pause, so a reference comparison
        /// against one never matches the other.
        /// </summary>
        public readonly InputAction Pause = new InputAction("Pause");

        public void Enable()
        {
            Navigate.Enable();
            Point.Enable();
            Pause.Enable();
        }
    }

    public class ShopActionsActions
    {
        public readonly InputAction Action = new InputAction("Action");
        public readonly InputAction Cancel = new InputAction("Cancel");
        public readonly InputAction Bag = new InputAction("Bag");
        public readonly InputAction Sell = new InputAction("Sell");
        public readonly InputAction Shift = new InputAction("Shift");
        public readonly InputAction Directional = new InputAction("Directional");
        public readonly InputAction L1 = new InputAction("L1");
        public readonly InputAction L2 = new InputAction("L2");
        public readonly InputAction R1 = new InputAction("R1");
        public readonly InputAction R2 = new InputAction("R2");
        public readonly InputAction Pause = new InputAction("Pause");

        public void Enable()
        {
            // The array must list every field (eleven now); an action added to the class but not
            // here stays disabled.
            foreach (var action in new[] { Action, Cancel, Bag, Sell, Shift, Directional, L1, L2, R1, R2, Pause })
                action.Enable();
        }
    }
}
