/*
 * Input state for a picked shop token. Entering it shows the token's hotkeys, blocks its
 * navigation and shows cursor hints for the available targets. Its input sends the token to a
 * party hero, the shopkeeper or the shrine. Exit hides the hotkeys, unpicks the token and restores
 * the saved navigation and cursor options. Every route that uses the token calls RemoveRecursive,
 * and the hero and shopkeeper routes also reselect the token panel's top entry a frame later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class TokenOptionInputState : InputStateBase
{
    public CursorController Cursor;

    private ShopTokenDisplay shopTokenDisplay;

	private Navigation navigationOriginal;

    private List<(Sprite Sprite, string Text)> optionsOriginal = new List<(Sprite Sprite, string Text)>();

    public TokenOptionInputState(GameObject gameObject) : base(gameObject)
    {
        shopTokenDisplay = gameObject.GetComponent<ShopTokenDisplay>();
    }

    public override void Enter()
    {
        HotkeyManager.ShowHotkeyObjects(GameObject);
        shopTokenDisplay.FullPick(false);

		// Navigation is switched off so directional input reaches ReceiveInput instead of moving
		// the selection; the saved copy is written back one frame after Exit.
		navigationOriginal = shopTokenDisplay.Selectable.navigation;

		shopTokenDisplay.Selectable.navigation = new Navigation()
		{
			mode = Navigation.Mode.None,
		};

		// Without a cursor, optionsOriginal keeps its previous value, and Exit restores options
		// only when a cursor exists.
		if (!Cursor) return;

        optionsOriginal = Cursor.CurrentOptions;
        var options = new List<(Sprite Sprite, string Text)>();

        options.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Cancel), "InputCancel"));
        options.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Directional), "InputTokenHero"));

		if (ShopkeeperController.Instance && ShopkeeperController.Instance.isActiveAndEnabled)
		{
			options.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.R1), "InputShopkeeper"));
		}
		if (ShrineController.IsShrineActive)
		{
			options.Add((InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Sell), "InputMythic"));
		}

		Cursor.SetUp(options);
    }

    public override void Exit()
    {
        HotkeyManager.HideHotkeyObjects();
		if (shopTokenDisplay)
		{
			shopTokenDisplay.Unpick();
			shopTokenDisplay.StartCoroutine(WickedExtensions.Wait1Frame(() => 
			{
				shopTokenDisplay.Selectable.navigation = navigationOriginal;
			}, 1));
        }

        if (Cursor)
        {
            Cursor.SetUp(optionsOriginal);
        }
    }

    public override void ReceiveInput(InputAction inputAction)
    {
        if (inputAction == InputManager.PlayerControls.ShopActions.Cancel)
        {
            // RemoveState runs Exit when this state is on the stack.
            InputManager.RemoveState(this);
        }
        else if (inputAction == InputManager.PlayerControls.ShopActions.R1)
        {
            // Attempt to send the token to shopkeeper
            if (ShopkeeperController.Instance
				&& ShopkeeperController.Instance.isActiveAndEnabled
				&& ShopkeeperController.Instance.SendObjectToShopkeeper(GameObject))
			{
				RemoveRecursive();
				ShopTokenPanel.Instance.StartCoroutine(WickedExtensions.Wait1Frame(() =>
					InputManager.SelectObject(ShopTokenPanel.Instance.GetTopMost(), false), 1));
			}
		}
        else if (inputAction == InputManager.PlayerControls.ShopActions.Directional)
        {
            var value = inputAction.ReadValue<Vector2>();

            var heroes = HotkeyManager.GetHotkeysOfType<PartyHero>();
            // Horizontal input wins: right gives 3, left 1, up 0, down 2, and a zero vector -1, so
            // a diagonal of (0.7, 0.7) picks 3.
            var index = value.x > 0 ? 3 : value.x < 0 ? 1 : value.y > 0 ? 0 : value.y < 0 ? 2 : -1;

            var partyHero = heroes.Where(x => x.Index == index).FirstOrDefault();
            // The token moves only if a hero with that index exists, has hero data and accepts
            // this token.
            if (!partyHero || partyHero.HeroDataL == null) return;
            if (!partyHero.CanReceiveToken(shopTokenDisplay)) return;

            partyHero.FilterDragInteraction(GameObject, false);
			
			RemoveRecursive();
			ShopTokenPanel.Instance.StartCoroutine(WickedExtensions.Wait1Frame(() =>
				InputManager.SelectObject(ShopTokenPanel.Instance.GetTopMost(), false), 1));
		}

		// The sell action goes to the shrine only while a shrine is active and accepts the token,
		// and no reselection follows.
		if (inputAction == InputManager.PlayerControls.ShopActions.Sell)
		{
            if (ShrineController.IsShrineActive 
				&& ShrineController.Instance
				&& ShrineController.Instance.FilterDragInteraction(GameObject))
			{
				RemoveRecursive();
			}
		}
	}
}
