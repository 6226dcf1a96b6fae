/*
 * Tests the UI selectors: selecting a control points the shared cursor at it, shows its tooltip
 * and hints, and sends shop input to it until another control or nothing is selected. The
 * constructor builds the tooltips, an audio menu opener and the cursor, and keeps the cursor and
 * the shop action map in fields for every test. Each test selects through `EventSystem.current`
 * and then asserts on cursor position, hint texts, navigation modes and colours. It also covers
 * the selection-flow swapper, shop slot selectors and picking tokens from a token panel, which can
 * go to a hero, the shopkeeper or the shrine, or back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SelectorTests : World
{
    /// <summary>A control with a tooltip.</summary>
    private class Tip : MonoBehaviour, ITooltipHaver
    {
        public bool Shown;

        public void ShowTooltip() => Shown = true;

        public void HideTooltip() => Shown = false;
    }

    private readonly CursorController cursor;
    private readonly PlayerControls.ShopActionsActions shop;

    /// <summary>
    /// Setup order matters: the tooltips and cursor must exist before any selector is selected. The
    /// engine is stepped once before any test body runs.
    /// </summary>
    public SelectorTests()
    {
        Content.Tooltips();
        Probe.Make<AudioMenuOpener>();
        cursor = Content.Cursor();
        shop = InputManager.PlayerControls.ShopActions;
        Engine.Step();
    }

    /// <summary>
    /// A null component, or a destroyed one (Unity's bool conversion), clears the selection.
    /// </summary>
    private static void Select(Component control) => EventSystem.current.SetSelectedGameObject(control ? control.gameObject : null);

    /// <summary>
    /// Lists the cursor's current option texts in order, for comparing against the expected input
    /// hints.
    /// </summary>
    private string[] Hints() => cursor.CurrentOptions.Select(o => o.Text).ToArray();

    [Fact]
    public void SelectedControlsPointTheCursorAndTakeTheirInputUntilDeselected()
    {
        // The button gets an upward offset and a `Tip`. At x = 2 the cursor is expected at (2, 1,
        // 0), the button position plus the offset, and the tooltip is shown.
        var button = Content.Build<SimpleButtonSelector>("Button", b => b.SetField("offset", Vector3.up).gameObject.AddComponent<Tip>());
        button.transform.position = new Vector3(2, 0, 0);
        Select(button);
        Assert.Equal((new Vector3(2, 1, 0), true), (cursor.transform.position, button.GetComponent<Tip>().Shown));
        Assert.Equal(new[] { "InputShift" }, Hints());
        Assert.Equal("More info", cursor.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);

        // Selecting the slider selector must hide the button's tooltip and clear the hints. A
        // right press is then expected to move the slider from 0 to 0.1.
        var slider = Probe.Make<Slider>();
        Select(Probe.Make<SliderSelector>(("slider", slider)));
        Assert.Equal((false, 0), (button.GetComponent<Tip>().Shown, Hints().Length));
        shop.Directional.Perform(Vector2.right);
        Assert.Equal(0.1f, slider.value, 4);

        // `presses` records click order. Left then right must give "LR", and the slider must stay
        // at 0.1, so only the selected selector takes directional input.
        var (left, right, presses) = (Probe.Make<Button>(), Probe.Make<Button>(), "");
        left.onClick.AddListener(() => presses += "L");
        right.onClick.AddListener(() => presses += "R");
        Select(Probe.Make<ButtonOptionSelector>(("leftButton", left), ("rightButton", right)));
        shop.Directional.Perform(Vector2.left);
        shop.Directional.Perform(Vector2.right);
        Assert.Equal(("LR", 0.1f), (presses, slider.value));

        // The viewport sits at y = 10 and the entry at y = -50 inside the content. While the entry
        // is selected, the content is expected at y = 40 with unrestricted movement. Clearing the
        // selection restores elastic movement and hides the cursor.
        var scroll = Probe.Make<ScrollRect>();
        scroll.viewport = new GameObject("Viewport").AddComponent<RectTransform>();
        scroll.viewport.localPosition = new Vector3(0, 10, 0);
        scroll.content = new GameObject("Content").AddComponent<RectTransform>();
        var entry = Content.Build<ScrollButtonSelector>("Entry", e => e.ScrollRect = scroll);
        entry.transform.SetParent(scroll.content);
        entry.transform.localPosition = new Vector3(0, -50, 0);
        Select(entry);
        Assert.Equal((40f, ScrollRect.MovementType.Unrestricted), (scroll.content.localPosition.y, scroll.movementType));
        Select(null);
        Assert.Equal((ScrollRect.MovementType.Elastic, false), (scroll.movementType, cursor.gameObject.activeSelf));

        // After its selection is cleared, this selector is expected to be selected again within
        // two steps.
        var back = Probe.Make<ResselectButtonSelector>();
        Select(back);
        Select(null);
        Engine.Step(2);
        Assert.Equal(back.gameObject, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void FlowSwapperRedirectsNavigationWhileEnabled()
    {
        // `up` starts with an explicit up target (`before`). While the swapper is active, the
        // up-list's selectOnUp and the right-list's selectOnRight point at `target`, and right's
        // selectOnUp stays null. Deactivating it restores `before` and null.
        var (target, up, right, before) = (Probe.Make<Button>(), Probe.Make<Button>(), Probe.Make<Button>(), Probe.Make<Button>());
        up.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = before };
        var swapper = Probe.Make<SelectionFlowSwapper>(("upList", new List<Selectable> { up }), ("rightList", new List<Selectable> { right }), ("selectable", target));
        Assert.Equal((target, target, null), (up.navigation.selectOnUp, right.navigation.selectOnRight, right.navigation.selectOnUp));
        swapper.gameObject.SetActive(false);
        Assert.Equal((before, null), (up.navigation.selectOnUp, right.navigation.selectOnRight));
    }

    [Fact]
    public void ShopSlotsLightUpAndHoldTheControllerWithTheirTypesState()
    {
        // Builds a shop slot of the given type with an image and a button. `Look` reads the colour
        // and navigation mode that show whether the slot holds the controller.
        ShopSelector Slot(ShopType type) => Content.Build<ShopSelector>(type.ToString(), s =>
        {
            s.Type = type;
            s.gameObject.AddComponent<Image>().sprite = Sprite.Blank("hero");
            s.gameObject.AddComponent<Button>();
        });
        (Color, Navigation.Mode) Look(ShopSelector slot) => (slot.Image.color, slot.GetComponent<Button>().navigation.mode);

        // For each type, Action must turn the slot green and set its navigation to None. Cancel
        // plus two steps must give back white and Automatic.
        foreach (var type in new[] { ShopType.ShopHero, ShopType.ShopItem, ShopType.PartyHero })
        {
            var slot = Slot(type);
            Select(slot);
            shop.Action.Press();
            Assert.Equal((Color.green, Navigation.Mode.None), Look(slot));
            shop.Cancel.Press();
            Engine.Step(2);
            Assert.Equal((Color.white, Navigation.Mode.Automatic), Look(slot));
        }
        // A slot of type None is expected to ignore Action. `SetSold` must clear its sprite.
        var blank = Slot(ShopType.None);
        Select(blank);
        shop.Action.Press();
        Assert.Equal((Color.white, Navigation.Mode.Automatic), Look(blank));
        blank.SetSold();
        Assert.Null(blank.Image.sprite);
    }

    [Fact]
    public void PickedTokenGoesToAHeroTheShopkeeperOrTheShrineOrBack()
    {
        // Builds a panel with four slots and heroes in slots 0 and 3. The hero in slot 3 is set to
        // level 3.
        var (panel, slots) = Content.TokenShop(4);
        slots[0].HeroDataL = Content.Hero("king", "King");
        slots[3].HeroDataL = Content.Hero("mage", "Mage");
        slots[3].HeroDataL.Level = 3;
        // Submits the panel's top-most token display and returns it. Later checks cast it to bool
        // to see whether the token was destroyed.
        GameObject Pick()
        {
            var top = panel.GetTopMost();
            top.GetComponent<ShopTokenDisplay>().OnSubmit(new BaseEventData(EventSystem.current));
            return top;
        }

        var token = Pick();
        // Picking must show four hints, turn on the token's Picked marker and slot 0's Key marker,
        // and take the token out of navigation.
        Assert.Equal(new[] { "InputCancel", "InputTokenHero", "InputShopkeeper", "InputMythic" }, Hints());
        Assert.Equal((true, true, Navigation.Mode.None), (token.transform.Find("Picked").gameObject.activeSelf, slots[0].transform.Find("Key").gameObject.activeSelf, token.GetComponent<Button>().navigation.mode));
        // After left, right, up and two steps, the token is expected to be gone and slot 0's hero
        // to hold one token. The hints must be cleared, the new top-most token selected and the
        // Key marker hidden.
        shop.Directional.Perform(Vector2.left);
        shop.Directional.Perform(Vector2.right);
        shop.Directional.Perform(Vector2.up);
        Engine.Step(2);
        Assert.Equal((false, 1, 0), ((bool)token, slots[0].HeroDataL.Tokens, Hints().Length));
        Assert.Equal(panel.GetTopMost(), EventSystem.current.currentSelectedGameObject);
        Assert.False(slots[0].transform.Find("Key").gameObject.activeSelf);

        // R1 must consume the picked token and add exactly one gold.
        var gold = ShopData.Instance.Gold;
        token = Pick();
        shop.R1.Press();
        Engine.Step(2);
        Assert.Equal((false, gold + 1), ((bool)token, ShopData.Instance.Gold));

        // Sell must consume the token, leaving one child in the panel.
        token = Pick();
        shop.Sell.Press();
        Engine.Step(2);
        Assert.Equal((false, 1), ((bool)token, panel.transform.childCount));

        // Cancel must keep the token, turn off its Picked marker and give back automatic
        // navigation.
        token = Pick();
        shop.Cancel.Press();
        Engine.Step(2);
        Assert.Equal((true, false, Navigation.Mode.Automatic), ((bool)token, token.transform.Find("Picked").gameObject.activeSelf, token.GetComponent<Button>().navigation.mode));
    }
}
