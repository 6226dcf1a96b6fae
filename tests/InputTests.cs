/*
 * Drives InputManager through a stack of logging states, a switch between mouse and gamepads,
 * FirstSelect fallbacks, the pause menu and a toggle option kept across Restart. The constructor
 * adds a camera and tooltips and steps once before each test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using Xunit;

public class InputTests : World
{
    /// <summary>A state that logs what it is told.</summary>
    private class State : InputStateBase
    {
        private readonly List<string> log;

        public State(string name, List<string> log) : base(new GameObject(name)) => this.log = log;

        public override void Enter() => log.Add(GameObject.name + " enter");

        public override void Exit() => log.Add(GameObject.name + " exit");

        public override void ReceiveInput(InputAction inputAction) => log.Add(GameObject.name + " " + inputAction.name);
    }

    public InputTests()
    {
        Content.Camera();
        Content.Tooltips();
        Engine.Step();
    }

    [Fact]
    public void TopStateReceivesTheShopActionsUntilItIsRemoved()
    {
        var log = new List<string>();
        var (a, b) = (new State("a", log), new State("b", log));
        var shop = InputManager.PlayerControls.ShopActions;
        InputManager.AddState(a);
        InputManager.AddState(b);
        // Only the top state b gets Action; the L2 press leaves no entry in the log.
        shop.Action.Press();
        shop.L2.Press();
        InputManager.RemoveState(b);
        // The second removal of b adds no second exit.
        InputManager.RemoveState(b);
        shop.Cancel.Press();
        // Removing the current state after selecting its object is expected to clear the
        // EventSystem selection.
        InputManager.SelectObject(a.GameObject);
        InputManager.RemoveCurrentState();
        Assert.Equal(new[] { "a enter", "b enter", "b Action", "b exit", "a Cancel", "a exit" }, log);
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        InputManager.LockSelected = true;
        InputManager.AddState(b);
        Assert.Equal(b.GameObject, InputManager.SelectedGameObject);
        b.IsStrongEnter = true;
        // b is added again with IsStrongEnter set; after RemoveRecursive the log holds "b enter"
        // then "b exit" at index 6 and 7.
        InputManager.AddState(b);
        b.RemoveRecursive();
        Assert.Equal(new[] { "b enter", "b exit" }, log.GetRange(6, 2));
    }

    [Fact]
    public void MouseAndControllerSwitchTheCursorSelectionAndButtonArt()
    {
        var changes = new List<bool>();
        // Each control change is recorded; as the sequences below show, true marks a switch to the
        // mouse and false a switch to a gamepad.
        InputManager.OnControlChange += changes.Add;
        var cursor = Content.Build<ControllerCursorSelector>("Cursor");
        var log = new List<string>();
        InputManager.AddState(new State("a", log));
        TooltipManager.Instance.SetUp("Title", "", "", "");
        var ui = InputManager.PlayerControls.UI;

        // A pointer move switches to the mouse, showing the cursor, hiding the controller cursor
        // and closing the open tooltip; it also makes state a exit.
        ui.Point.Perform(new Vector2(5, 5));
        Assert.Equal((true, true, false, false), (InputManager.IsMouseActive, Cursor.visible, cursor.gameObject.activeSelf, TooltipManager.TooltipActive));
        Assert.Equal(new[] { "a enter", "a exit" }, log);
        ui.Navigate.Perform(Vector2.zero);
        Assert.True(InputManager.IsMouseActive);

        InputManager.SelectedGameObject = new GameObject("Selected");
        Gamepad.current = new DualShockGamepad("DualShock4GamepadHID", "Wireless Controller", "PS4");
        // A non-zero navigate with a gamepad switches to controller mode and puts
        // SelectedGameObject back into the EventSystem; button sprites follow the current
        // gamepad's family.
        ui.Navigate.Perform(Vector2.up);
        Assert.Equal((false, false), (InputManager.IsMouseActive, Cursor.visible));
        Assert.Equal(InputManager.SelectedGameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("playstation 9", InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift).name);
        // Moving from one gamepad to another raises no further change, so changes still holds two
        // entries.
        Gamepad.current = new Gamepad("XInputControllerWindows", "Xbox Controller", "Xbox");
        ui.Navigate.Perform(Vector2.up);
        Assert.Equal("xbox 10", InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Pause).name);
        Assert.Equal(new[] { true, false }, changes);

        // With no gamepad, a navigate after a mouse move still switches back and restores the
        // selection the EventSystem lost.
        Gamepad.current = null;
        ui.Point.Perform(new Vector2(5, 5));
        EventSystem.current.SetSelectedGameObject(null);
        ui.Navigate.Perform(Vector2.up);
        Assert.Equal(InputManager.SelectedGameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal(new[] { true, false, true, false }, changes);
    }

    [Fact]
    public void FirstSelectionsAreSelectedAndTheNewestLiveOneIsTheFallback()
    {
        var first = Content.Build<FirstSelect>("First");
        // second is made with delayInsert set and a frames value of 2; after three steps it, not
        // first, holds the selection.
        var second = Probe.Make<FirstSelect>(("delayInsert", true), ("frames", 2));
        Engine.Step(3);
        Assert.Equal(second.gameObject, EventSystem.current.currentSelectedGameObject);

        // Disabling the newest live FirstSelect falls back to the earlier one, and once the
        // selection is cleared the Bag action selects it again.
        second.gameObject.SetActive(false);
        Assert.Equal(first.gameObject, EventSystem.current.currentSelectedGameObject);
        EventSystem.current.SetSelectedGameObject(null);
        InputManager.PlayerControls.ShopActions.Bag.Press();
        Assert.Equal(first.gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void PauseActionOpensAndClosesThePauseMenu()
    {
        var menu = new GameObject("Menu");
        menu.SetActive(false);
        Probe.Make<PauseMenu>(("menu", menu));
        InputManager.PlayerControls.UI.Pause.Press();
        // Each Pause press toggles both the menu and the time scale between 0 and 1.
        Assert.Equal((true, 0f), (menu.activeSelf, Time.timeScale));
        InputManager.PlayerControls.UI.Pause.Press();
        Assert.Equal((false, 1f), (menu.activeSelf, Time.timeScale));
    }

    [Fact]
    public void ToggleOptionIsKeptInPlayerPrefsAndRaisesItsChange()
    {
        var key = PauseGenericToogleOption.ShopHotkeys;
        var marker = new GameObject("Marker");
        var option = Probe.Make<PauseGenericToogleOption>(("optionKey", key), ("marker", marker));
        var changes = 0;
        PauseGenericToogleOption.OnToggleChange += () => changes++;
        Assert.Equal((false, true), (marker.activeSelf, PauseGenericToogleOption.GetOption(key)));
        option.Toggle();
        option.Toggle();
        Assert.Equal((false, 2, false), (marker.activeSelf, changes, PauseGenericToogleOption.GetOption(key)));
        // The value after this third toggle is kept in PlayerPrefs, so after Restart a new option
        // with the same key shows its marker.
        option.Toggle();

        Restart();
        marker = new GameObject("Marker");
        Probe.Make<PauseGenericToogleOption>(("optionKey", key), ("marker", marker));
        Assert.True(marker.activeSelf);
    }
}
