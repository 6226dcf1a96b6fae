/*
 * Builds and drives one cell of the hero pool grid. The pool calls Setup, then Select or Deselect,
 * and the cell tracks its own selected and locked state. Select and Deselect move the cell's hero
 * between the manager's possibleHeroes and removedHeroesPool lists. Toggle enforces the pool
 * minimum, then recounts the title and saves through the pool. Pointer and selection events show
 * tooltips and push the cell's input state, and for controller focus they also scroll the grid so
 * the cell's row is in view.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroCellPool : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, ITooltipHaver
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Image selectedPointer;
    [SerializeField]
    private Image selectedButton;
    [SerializeField]
    private Sprite lockedSprite;
    [SerializeField]
    private Sprite lockedBg;
    /// <summary>
    /// Tint for the selection button when the cell is not selected or is locked.
    /// </summary>
    [SerializeField]
    private Color hiddenColor;

    [SerializeField]
    private Image synergyIcon;
    [SerializeField]
    private Image synergyIcon2;

    [SerializeField]
    private SynergyTooltip synergyTooltip;
    [SerializeField]
    private SynergyTooltip synergyTooltip2;

    public HeroPool pool;
    public HeroDataRework data;
    /// <summary>
    /// Starts true. The pool still calls Select or Deselect right after Setup, so this initial
    /// value is always overwritten.
    /// </summary>
    public bool selected = true;
    public bool lockedHero;

    [SerializeField]
    private Vector3 offset;

    public InputStateBase InputState;

    public ScrollRect ScrollRect;
    /// <summary>
    /// Movement type saved by OnSelect and restored by OnDeselect. It defaults to Unrestricted, the
    /// enum's first value.
    /// </summary>
    private ScrollRect.MovementType originalScroll;

    private void Awake()
    {
        // lockedHero here is whatever it held before Setup ran. Setup redraws these options
        // whenever it runs after Awake.
        InputState = new PointerStateBase(gameObject)
        {
            Offset = offset,
            CursorOptions = !lockedHero ? new List<(Sprite, string)>
            {
                (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Action), "InputSelect"),
                (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift")
            } : new List<(Sprite, string)>
            {
                (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift")
            },
        };
    }

    private void OnEnable()
    {
        // A cell enabled before Setup has no hero yet, so it skips the sprite refresh.
        if (data)
        {
            UpdateSkin();
        }

        SkinManager.OnHeroEquipSkin += UpdateSkin;
    }

    private void OnDisable()
    {
        // Paired with the subscription in OnEnable so a disabled cell neither reacts to skin
        // changes nor keeps its cursor options active.
        InputManager.RemoveState(InputState);
        SkinManager.OnHeroEquipSkin -= UpdateSkin;
    }

    private void UpdateSkin(string heroID)
    {
        // Skin events carry the hero's ID, so only the cell showing that hero refreshes its icon.
        if (data && data.ID == heroID)
        {
            UpdateSkin();
        }
    }

    private void UpdateSkin()
    {
        icon.sprite = data.Sprite;
    }

    public void Setup(HeroDataRework _hero, bool _locked)
    {
        // data and bg colour are reset first, so a null hero leaves an empty, gray cell.
        data = null;
        bg.color = Color.gray;

        if (_hero)
        {
            data = _hero;
            icon.sprite = _hero.Sprite;
            bg.sprite = ItemManager.Instance.RarityStringToSpriteBorder("common");
            selectedPointer.enabled = false;
            selectedButton.color = hiddenColor;

            // Assumes every hero has at least two synergies; entries 0 and 1 feed the two icons
            // and tooltips.
            synergyIcon.sprite = _hero.HeroSynergies[0].Sprite;
            synergyIcon2.sprite = _hero.HeroSynergies[1].Sprite;
            synergyIcon.color = _hero.HeroSynergies[0].Color;
            synergyIcon2.color = _hero.HeroSynergies[1].Color;
            synergyTooltip.synergy = _hero.HeroSynergies[0];
            synergyTooltip2.synergy = _hero.HeroSynergies[1];
        }

        // Applied after the hero's art, so the locked sprite and background replace it.
        if (_locked)
        {
            icon.sprite = lockedSprite;
            bg.sprite = lockedBg;
            selectedPointer.enabled = false;
            selectedButton.color = hiddenColor;
            lockedHero = true;

            if (InputState != null)
            {
                var pointerState = InputState as PointerStateBase;
                pointerState.RedrawOptions(new List<(Sprite, string)>
                {
                (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift")
                });
            }
        }
        else
        {
            if (InputState != null)
            {
                var pointerState = InputState as PointerStateBase;
                pointerState.RedrawOptions(new List<(Sprite, string)>
                {
                    (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Action), "InputSelect"),
                    (InputManager.GetActionSprite(InputManager.PlayerControls.ShopActions.Shift), "InputShift")
                });
            }
        }

        // AddHero sets pool to itself right after this, so this lookup only matters for callers
        // outside HeroPool.
        pool = FindObjectOfType<HeroPool>();
    }

    public void Toggle()
    {
        // Blocks only deselection. For example, with a minimum of 10 and exactly 10 possible
        // heroes, a selected cell stays selected, while an unselected cell can still be added.
        if (selected && HeroDataManager.Instance.possibleHeroes.Count <= HeroDataManager.Instance.minimumHeroesInThePool) return;
        if (lockedHero) return;

        selected = !selected;

        if (selected)
            Select();
        else
            Deselect();

        // Recounts the title and then rebuilds the manager's hero list and saves it, so every
        // toggle is persisted at once.
        UpdateShopPool();
        pool.Refresh();
    }

    public void UpdateShopPool()
    {
        FindObjectOfType<ShopSellerHeroes>().FirstShop();
        int selectedCount = 0;
        // The count comes from the cells' flags, not from possibleHeroes. The title reads
        // "selected/minimum", for example "(12/10)".
        foreach (HeroCellPool cell in pool.cells)
        {
            if (cell.selected) selectedCount++;
        }

        pool.title.text = LeanLocalization.GetTranslationText("Shop Heroes") + " ("
            + selectedCount.ToString() + "/" + HeroDataManager.Instance.minimumHeroesInThePool.ToString() + ")";
    }

    public void Select()
    {
        selected = true;
        selectedPointer.enabled = true;
        selectedButton.color = Color.white;
        bg.color = Color.white;

        // The Contains checks keep the hero in exactly one of the two lists, with no duplicates,
        // however often Select is called.
        if (HeroDataManager.Instance.removedHeroesPool.Contains(data))
            HeroDataManager.Instance.removedHeroesPool.Remove(data);

        if (!HeroDataManager.Instance.possibleHeroes.Contains(data))
            HeroDataManager.Instance.possibleHeroes.Add(data);

        icon.color = Color.white;
    }

    public void Deselect()
    {
        selected = false;
        selectedPointer.enabled = false;
        selectedButton.color = hiddenColor;
        bg.color = Color.gray;

        // Mirror of Select: the hero leaves possibleHeroes and is recorded as removed.
        if (!HeroDataManager.Instance.removedHeroesPool.Contains(data))
            HeroDataManager.Instance.removedHeroesPool.Add(data);

        if (HeroDataManager.Instance.possibleHeroes.Contains(data))
            HeroDataManager.Instance.possibleHeroes.Remove(data);

        icon.color = Color.gray;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Locked cells show a fixed localized explanation instead of the hero's details.
        if (lockedHero)
        {
            TooltipManager.Instance.SetUpTooltipItem(null, LeanLocalization.GetTranslationText("This hero is locked"),
                null, null, LeanLocalization.GetTranslationText("You can unlock this hero performing challenges."), null);
        }
        else
        {
            TooltipManager.Instance?.SetHeroRework(data);
        }

        AudioMenuOpener.Play(Data.SoundType.GUI__BUTTON_HOVER);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }

    public void ShowTooltip()
    {
        // Controller path: with no pointer, the tooltip is anchored at the cell's own position
        // before its content is set.
        TooltipManager.SetControllerPosition(transform.position);

        if (lockedHero)
        {
            TooltipManager.Instance.SetUpTooltipItem(null, LeanLocalization.GetTranslationText("This hero is locked"),
                null, null, LeanLocalization.GetTranslationText("You can unlock this hero performing challenges."), null);
        }
        else
        {
            TooltipManager.Instance?.SetHeroRework(data);
        }
    }

    public void HideTooltip()
    {
        TooltipManager.Instance?.End();
    }

    public virtual void OnSelect(BaseEventData eventData)
    {
        AudioMenuOpener.Play(Data.SoundType.GUI__BUTTON_HOVER);

        // With the mouse active, only the cursor options are pushed and no scrolling happens.
        if (InputManager.IsMouseActive)
        {
            InputManager.AddState(InputState);
            return;
        }

        // Forces a layout pass so the viewport and parent positions read below are current.
        Canvas.ForceUpdateCanvases();

        ScrollRect.StopMovement();
        var vPos = ScrollRect.viewport.localPosition;
        // The parent's position is used, so the scroll targets the cell's row or container rather
        // than the cell itself.
        var cPos = transform.parent.localPosition;

        originalScroll = ScrollRect.movementType;
        // Unrestricted stops the scroll rect from clamping or springing the content back from the
        // position set next.
        ScrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        // Sets the content's y to the negated sum of the viewport's and parent's y. For example, a
        // viewport at 0 and a parent at -300 give a content y of 300, moving that row to the
        // viewport's top.
        ScrollRect.content.localPosition = new Vector2(ScrollRect.content.localPosition.x, -(vPos.y + cPos.y));

        InputManager.AddState(InputState);
    }

    public virtual void OnDeselect(BaseEventData eventData)
    {
        // If nothing was saved, the default is Unrestricted and movementType is left untouched.
        if (originalScroll != ScrollRect.MovementType.Unrestricted)
            ScrollRect.movementType = originalScroll;

        InputManager.RemoveState(InputState);
    }
}
