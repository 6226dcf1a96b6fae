/*
 * Shows token income as a localized synergy name, the word "Token" and a colored "+N", together
 * with the running total and a token icon whose color, scale and sprite can be changed. Hover
 * opens a tooltip built from the token name. That name keys every text, so SetTokenName must be
 * called before SetTokenIncome and before any hover.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndCombatHudTokenIncome : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private TextMeshProUGUI tokenTextIncome;

    [SerializeField]
    private TextMeshProUGUI tokenTextTotal;

    [SerializeField]
    private Image itemImage;

    [SerializeField]
    private Sprite defaultItemSprite;

    [SerializeField]
    private string tokenName;

    [SerializeField]
    private string colorCode = "#2f5";

    public void SetTokenIncome(int _token)
    {
        // With tokenName "Fire" and 3, this looks up the keys "synergyName_Fire" and "Token" and
        // then appends "<color=#2f5> +3</color>".
        tokenTextIncome.text = LeanLocalization.GetTranslationText("synergyName_" + tokenName) + " " + LeanLocalization.GetTranslationText("Token") + "<color=" + colorCode + "> +" + _token.ToString() + "</color>";
    }
    public void SetTokenTotal(int _token)
    {
        tokenTextTotal.text = _token.ToString();
    }

    public void SetTokenName(string _tokenName)
    {
        tokenName = _tokenName;
    }

    public void SetSpriteColor(Color _color)
    {
        itemImage.color = _color;
    }

    public void SetSpriteScale(float _size)
    {
        itemImage.transform.localScale = new Vector3(_size, _size, _size);
    }

    public void SwapTokenSprite(Sprite _targetTokenImage)
    {
        // A null sprite falls back to defaultItemSprite.
        if (_targetTokenImage)
        {
            itemImage.sprite = _targetTokenImage;
        }
        else
        {
            itemImage.sprite = defaultItemSprite;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The body puts the localized synergy name, colored with the token name's hex, between the
        // prefix and suffix texts; ReplaceColorTags expands any color tags in the prefix.
        var description = ColorManager.Instance.ReplaceColorTags(LeanLocalization.GetTranslationText("YouCanUseitToLevelUp")) + " <color=" + ColorManager.Instance.GetKeyHex(tokenName) + ">" + LeanLocalization.GetTranslationText("synergyName_" + tokenName) + "</color> " + LeanLocalization.GetTranslationText("YouCanUseitToLevelUpSufix");
        TooltipManager.Instance.SetUp(new ColoredText("- " + LeanLocalization.GetTranslationText("synergyName_" + tokenName) + " -", ColorManager.Instance.GetKeyColor(tokenName)), "", "", description);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void OnDrop(PointerEventData eventData)
    {

    }
}
