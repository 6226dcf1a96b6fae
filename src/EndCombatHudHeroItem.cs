/*
 * Represents one item slot under a hero panel. It holds the slot's ItemData, an icon, a rarity
 * background and a refine badge. On hover it shows the item's tooltip, a locked-slot tooltip, or
 * nothing. isEmpty tells a slot with no item apart from a locked one. The hero tooltip trigger
 * found on enable supplies attributes to the item tooltip.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndCombatHudHeroItem : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Image itemImageBg;

    [SerializeField]
    private Sprite defaultItemSprite;

    [SerializeField]
    private int index;

    [SerializeField]
    private TMP_Text refine;

    private ItemData itemData;
    private bool isEmpty = false;

    private SimpleTooltipTriggerHeroRuntime heroRef;

    private void OnEnable()
    {
        // Goes two levels up and searches that object's children, so the slot must sit two levels
        // below the panel that holds the hero trigger; the trigger is found again on every enable.
        heroRef = transform.parent.parent.GetComponentInChildren<SimpleTooltipTriggerHeroRuntime>();
    }

    public void SwapItemImage(Sprite _targetItemImage)
    {
        if (_targetItemImage != null)
        {
            itemImage.sprite = _targetItemImage;
        }
        else
        {
            // A null sprite hides the icon object; a later non-null sprite only sets the sprite
            // and does not show the object again.
            itemImage.gameObject.SetActive(false);
        }
    }

    public void SetItemData(ItemData _item)
    {
        itemData = _item;
        if (_item.Refine > 0)
        {
            refine.enabled = true;
            refine.text = "+" + _item.Refine.ToString();
            refine.color = ItemManager.Instance.RarityStringToColor(itemData.Rarity);
        }
        else
        {
            refine.enabled = false;
        }
    }


    public void SetItemDefault()
    {
        isEmpty = false;
        itemImage.sprite = defaultItemSprite;
        refine.text = "";
    }
    public void SetItemNoone()
    {
        isEmpty = true;
        itemData = null;
        // The icon copies the background's current sprite, so a SetItemBg call made afterwards
        // does not change the icon.
        itemImage.sprite = itemImageBg.sprite;
        refine.text = "";
    }

    public void SetItemBg(Sprite _sprite)
    {
        itemImageBg.sprite = _sprite;
    }

    public int GetIndex()
    {
        return index;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        string description = "";
        if (itemData)
        {
            AttributeController attributes = null;
            if (heroRef)
            {
                attributes = heroRef.GetAttributeController;
            }



            string refineLevel = "";
            if (itemData.Refine > 0)
            {
                refineLevel = " +" + itemData.Refine.ToString();
            }


            description = itemData.DescriptionText;
            TooltipManager.Instance?.SetUpTooltipItem(
                itemData,
                new ColoredText(
                    LeanLocalization.GetTranslationText("itemTitle_" + itemData.Name) + refineLevel,
                    ItemManager.Instance.RarityStringToColor(itemData.Rarity)
                ),
                "",
                description,
                LeanLocalization.GetTranslationText("itemDesc_" + itemData.Name),
                attributes
            );

        }
        else if (!isEmpty)
        {
            // Reached when there is no item and the slot is not marked empty, which includes a
            // fresh slot, since isEmpty starts false.
            description = LeanLocalization.GetTranslationText("LevelUpToUnlockSlot");
            TooltipManager.Instance?.SetUp(new ColoredText(LeanLocalization.GetTranslationText("LOCKED SLOT") ?? "", ColorManager.Instance.GetKeyColor("gold")), "", "", description);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance?.End();
    }

    public void OnDrop(PointerEventData eventData)
    {

    }
}
