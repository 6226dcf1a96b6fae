using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Entry for an item earned in combat, with a rarity-colored name and an item tooltip.
/// </summary>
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

    private ItemData ItemDataL;

    public void SetName(string _name)
    {
        // Uses the current colorCode, so SetItemData has to run before SetName or the name keeps
        // the default color.
        itemName.text = "<color=" + colorCode + ">" + _name + "</color>";
    }

    public void SetItemData(ItemData _item)
    {
        colorCode = ColorManager.Instance.GetKeyHex(_item.Rarity);
        ItemDataL = _item;
    }



    public void SwapItemSprite(Sprite _targetItemImage, Sprite _raritySprite)
    {
        itemImage.sprite = _targetItemImage;
        itemImageBg.sprite = _raritySprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Assumes SetItemData has already run, because hovering reads the item data without a null
        // check.
        var description = ItemDataL.DescriptionText;
        string refineLevel = "";
        if (ItemDataL.Refine > 0)
        {
            refineLevel = " +" + ItemDataL.Refine.ToString();
        }
        TooltipManager.Instance.SetUpTooltipItem(
            ItemDataL,
            new ColoredText(
                LeanLocalization.GetTranslationText("itemTitle_" + ItemDataL.Name) + refineLevel,
                ItemManager.Instance.RarityStringToColor(ItemDataL.Rarity)
            ),
            "",
            description,
            LeanLocalization.GetTranslationText("itemDesc_" + ItemDataL.Name),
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
