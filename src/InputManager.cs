/*
 * Owns menu input. A single instance, kept across scenes, creates and enables the generated
 * PlayerControls and routes shop actions to the newest entry of a static stack of input states.
 * Selector components push and pop states through AddState and RemoveState as their objects gain
 * and lose selection. FirstSelect components form a second stack of fallback objects to select
 * when no state is active. Switching to the mouse empties the state stack, while switching to the
 * gamepad swaps in the button sprites for the detected controller family and reselects the
 * remembered object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
	public static GameObject SelectedGameObject;
    /// <summary>
    /// Newest entry is last; ShopAction and RemoveFirstSelection use that final entry as the
    /// fallback selection.
    /// </summary>
    private static List<FirstSelect> firstSelections = new();

    [SerializeField]
	private List<Sprite> instanceControllerSprites = new();
    [SerializeField]
    private List<Sprite> xboxSprites = new();
    [SerializeField]
    private List<Sprite> playstationSprites = new();
    private static bool innerLockSelected;
	public static bool LockSelected;

    public static bool IsMouseActive;
    private static bool isPlaystation;

    public static Action<bool> OnControlChange;

    private static List<InputStateBase> inputStates = new List<InputStateBase>();
    private static List<Sprite> controllerSprites = new List<Sprite>();

    public static PlayerControls PlayerControls;

    public static InputManager Instance;

	private void Awake()
	{
        // A second manager destroys itself, so the first instance stays the only one that holds
        // PlayerControls.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
		Instance = this;
        DontDestroyOnLoad(gameObject);
        PlayerControls = new();
        PlayerControls.Enable();
		// This shares the serialized list by reference, so the sprite swaps that MouseDisabler
		// writes into instanceControllerSprites are what GetActionSprite returns.
		controllerSprites = instanceControllerSprites;
    }

    private void Start()
    {
        // Navigate input marks the gamepad as active and Point input marks the mouse as active;
        // the subscribed ShopActions all share one handler.
        PlayerControls.UI.Navigate.performed += MouseDisabler;
        PlayerControls.UI.Point.performed += MouseEnabler;
        PlayerControls.UI.Pause.performed += Pause;

        PlayerControls.ShopActions.Action.performed += ShopAction;
        PlayerControls.ShopActions.Cancel.performed += ShopAction;
        PlayerControls.ShopActions.Bag.performed += ShopAction;
        PlayerControls.ShopActions.Sell.performed += ShopAction;
        PlayerControls.ShopActions.Shift.performed += ShopAction;
        PlayerControls.ShopActions.Directional.performed += ShopAction;
        PlayerControls.ShopActions.L1.performed += ShopAction;
        PlayerControls.ShopActions.R1.performed += ShopAction;
    }

    public void Pause(InputAction.CallbackContext callbackContext)
    {
        Pause();
    }

    public void Pause()
    {
        PauseMenu.Instance.Pause();
    }

    public void ShopAction(InputAction.CallbackContext callbackContext)
    {
        // With no state to receive the input, the press is spent reselecting the newest fallback
        // object, so the first press after focus is lost only restores a selection.
        if (inputStates.IsEmpty())
		{
            if (!firstSelections.IsEmpty())
            {
				SelectObject(firstSelections.Last().gameObject);
			}
            return;
		}
		inputStates[^1].ReceiveInput(callbackContext.action);
	}

	public static void AddState(InputStateBase inputState)
	{
		if (innerLockSelected) return;

		// While LockSelected is set, only states flagged IsStrongEnter are pushed; others just
		// store their object in SelectedGameObject, which MouseDisabler reselects when the gamepad
		// takes over.
		if (LockSelected && !inputState.IsStrongEnter)
		{
			SelectedGameObject = inputState.GameObject;
			return;
		}
		inputStates.Add(inputState);
        inputState.Enter();
    }

    public static void RemoveState(InputStateBase inputState)
    {
		if (innerLockSelected) return;

		// Removing a state that is not on the stack does nothing, so OnDeselect and OnDisable can
		// both call this for the same state.
		if (!inputStates.Contains(inputState)) return;
        inputState.Exit();
        inputStates.Remove(inputState);
    }

    public static void RemoveCurrentState()
    {
		if (inputStates.IsEmpty()) return;
        inputStates[^1].RemoveRecursive();
		if (inputStates.IsEmpty()) EventSystem.current.SetSelectedGameObject(null);
	}

    private void MouseDisabler(InputAction.CallbackContext callbackContext)
    {
        var value = callbackContext.ReadValue<Vector2>();
        // аналоги не-0 по умолчанию. Не знаю как пофиксить, запихнул хотя бы для нулевых векторов
        if (IsMouseActive && value.magnitude == 0) return;
        // Only a change from mouse to gamepad reselects the remembered object and raises
        // OnControlChange; repeated gamepad input just keeps the cursor hidden.
        var wasMouseActive = IsMouseActive;
        IsMouseActive = false;

        // isPlaystation starts false, so the serialized sprites stay in use until a DualShock is
        // first seen; each swap copies only as many entries as the source list holds.
        if (Gamepad.current is DualShockGamepad && !isPlaystation)
        {
            isPlaystation = true;
            for (var i = 0; i < playstationSprites.Count; i++)
            {
                instanceControllerSprites[i] = playstationSprites[i];
			}
        }
        else if (!(Gamepad.current is DualShockGamepad) && isPlaystation)
        {
			isPlaystation = false;
            for (var i = 0; i < xboxSprites.Count; i++)
            {
                instanceControllerSprites[i] = xboxSprites[i];
            }
            
        }

        Cursor.visible = false;

        if (wasMouseActive)
        {
			print($"Controller input: {Gamepad.current?.name} ({Gamepad.current?.displayName}): {Gamepad.current?.description}");
			if (SelectedGameObject)
			{
				EventSystem.current.SetSelectedGameObject(SelectedGameObject);
			}
            OnControlChange?.Invoke(IsMouseActive);
        }
    }

    private void MouseEnabler(InputAction.CallbackContext callbackContext)
    {
        var wasMouseActive = IsMouseActive;
        IsMouseActive = true;
        Cursor.visible = true;
        if (!wasMouseActive)
        {
            ActivateMouse();
			OnControlChange?.Invoke(IsMouseActive);
		}
    }

    private void ClearStates()
    {
        while (inputStates.Count > 0)
        {
            // Popping from the end makes states exit newest first.
            var lastIndex = inputStates.Count - 1;
            inputStates[lastIndex].Exit();
            inputStates.RemoveAt(lastIndex);
        }
    }

    public static void SelectObject(GameObject gameObject, bool force = false)
    {
        SelectedGameObject = gameObject;

        // Clearing first gives the target a fresh selection even if it is already selected;
        // without force, a call made while the EventSystem is mid-selection only records
        // SelectedGameObject.
        if (force)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
        else if (EventSystem.current.alreadySelecting)
        {
            return;
        }

        EventSystem.current.SetSelectedGameObject(gameObject);
    }

    private void ActivateMouse()
    {
        ClearStates();
        ControllerCursorSelector.DismissAll();
        TooltipManager.Instance.End();
    }

    public static void AddFirstSelection(FirstSelect newSelect)
    {
        firstSelections.Add(newSelect);
    }

    public static void RemoveFirstSelection(FirstSelect firstSelect)
    {
        // Only removing the newest entry changes the fallback. The loop then drops entries whose
        // objects were destroyed and selects the newest live one: for [A, B, C] with C removed and
        // B destroyed, B is dropped and A is selected.
        var wasLast = !firstSelections.IsEmpty() && firstSelections[^1] == firstSelect;
		firstSelections.Remove(firstSelect);
        if (!wasLast || firstSelections.IsEmpty()) return;

        while (!firstSelections.IsEmpty())
        {
			var newest = firstSelections[^1];
            if (newest != null && newest.gameObject)
			{
                SelectObject(newest.gameObject);
                break;
            }
            firstSelections.RemoveAt(firstSelections.Count - 1);
        }
    }

	public static Sprite GetActionSprite(InputAction inputAction)
    {
        // Each action maps to a fixed slot in the controller sprite list; Shift uses slot 9 and
        // Pause slot 10, so the list needs eleven entries for every listed action to resolve, and
        // unlisted actions return null.
        if (inputAction == PlayerControls.ShopActions.Action) return controllerSprites[0];
		if (inputAction == PlayerControls.ShopActions.Cancel) return controllerSprites[1];
		if (inputAction == PlayerControls.ShopActions.Bag) return controllerSprites[2];
		if (inputAction == PlayerControls.ShopActions.Sell) return controllerSprites[3];
		if (inputAction == PlayerControls.ShopActions.Shift) return controllerSprites[9];
		if (inputAction == PlayerControls.ShopActions.Directional) return controllerSprites[4];
		if (inputAction == PlayerControls.ShopActions.L1) return controllerSprites[5];
		if (inputAction == PlayerControls.ShopActions.L2) return controllerSprites[6];
		if (inputAction == PlayerControls.ShopActions.R1) return controllerSprites[7];
		if (inputAction == PlayerControls.ShopActions.R2) return controllerSprites[8];
		if (inputAction == PlayerControls.ShopActions.Pause) return controllerSprites[10];

        return null;
	}
}
