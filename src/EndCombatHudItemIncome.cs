/*
 * Shows one gained item as a colored name, an icon and a rarity background, and opens the item
 * tooltip, without hero attributes, on hover. SetItemData replaces colorCode with the rarity's
 * hex, so it must run before SetName for the name to take that color; otherwise the default color
 * is used.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndCombatHudItemIncome : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private TextMeshProUGUI itemName;

    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Image itemImageBg;

    [SerializeField]
    private Sprite defaultItemSprite;

    [SerializeField]
    private Sprite defaultItemSpriteBg;


    [SerializeField]
    public string colorCode = "#a3c";

    private ItemData itemData;

    public void SetName(string _name)
    {
        itemName.text = "<color=" + colorCode + ">" + _name + "</color>";
    }

    public void SetItemData(ItemData _item)
    {
        colorCode = ColorManager.Instance.GetKeyHex(_item.Rarity);
        itemData = _item;
    }



    public void SwapItemSprite(Sprite _targetItemImage, Sprite _raritySprite)
    {
        // Both sprites are set exactly as given, with no fallback to the default sprites.
        itemImage.sprite = _targetItemImage;
        itemImageBg.sprite = _raritySprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // itemData is read without a check, so SetItemData must have run before the pointer can
        // enter; a refine above zero adds " +N" to the title.
        var description = itemData.DescriptionText;
        string refineLevel = "";
        if (itemData.Refine > 0)
        {
            refineLevel = " +" + itemData.Refine.ToString();
        }
        TooltipManager.Instance.SetUpTooltipItem(
            itemData,
            new ColoredText(
                LeanLocalization.GetTranslationText("itemTitle_" + itemData.Name) + refineLevel,
                ItemManager.Instance.RarityStringToColor(itemData.Rarity)
            ),
            "",
            description,
            LeanLocalization.GetTranslationText("itemDesc_" + itemData.Name),
            null
        );
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void OnDrop(PointerEventData eventData)
    {

    }
}
