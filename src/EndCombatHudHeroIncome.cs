/*
 * Shows a hero that joined as "name LV.level", with a portrait that falls back to a default sprite
 * and a tier icon, and opens a tooltip built from the hero's name on hover. Each setter stores its
 * value and rebuilds the text from both fields.
 */
using Lean.Localization;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EndCombatHudHeroIncome : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private TextMeshProUGUI heroTextIncome;

    [SerializeField]
    private Image heroSprite;

    [SerializeField]
    private Image heroTier;

    [SerializeField]
    private Sprite defaultItemSprite;

    [SerializeField]
    private Sprite[] tiers;

    [SerializeField]
    private string heroName;
    [SerializeField]
    private string heroLevel;

    public void SetHeroLevel(string _level)
    {
        heroLevel = _level;
        // Only "1", "2" and "3" pick a tier sprite from tiers[0..2]; any other string keeps the
        // previous tier icon but still shows in the text.
        switch (_level)
        {
            case "1":
                heroTier.sprite = tiers[0];
                break;
            case "2":
                heroTier.sprite = tiers[1];
                break;
            case "3":
                heroTier.sprite = tiers[2];
                break;
            default:
                break;
        }
        UpdateInfo();
    }

    public void SetHeroName(string _heroName)
    {
        heroName = _heroName;
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        heroTextIncome.text = heroName + " LV." + heroLevel;
    }

    public void SwapHeroSprite(Sprite _targetHeroImage)
    {
        if (_targetHeroImage)
        {
            heroSprite.sprite = _targetHeroImage;
        }
        else
        {
            heroSprite.sprite = defaultItemSprite;
        }
        UpdateInfo();

    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        var description = "<color=" + ColorManager.Instance.GetKeyHex(heroName) + ">" + heroTextIncome.text + "</color> " + LeanLocalization.GetTranslationText("joined the party!");
        // The title's translation key is the name lowercased with its spaces removed, so "Ice
        // Queen" looks up "icequeen"; the colors come from using the name as a ColorManager key.
        TooltipManager.Instance.SetUp(new ColoredText("- " + LeanLocalization.GetTranslationText(heroName.ToLower().Replace(" ", "")) + " -", ColorManager.Instance.GetKeyColor(heroName)), "", "", description);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager.Instance.End();
    }

    public void OnDrop(PointerEventData eventData)
    {

    }
}
