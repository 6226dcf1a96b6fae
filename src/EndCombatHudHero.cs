/*
 * Drives one hero panel of a results display: portrait, level badge, MVP marker, death overlay,
 * progress texts, item slots and three stat bars. SetHero and SetHeroDuel are the entry points,
 * and both go through SwapHeroImage and SetHeroLevel. SwapHeroImage hides or shows the whole panel
 * depending on whether there is a portrait sprite, and SetHeroLevel maps a level to a badge
 * sprite. SetHeroDuel also fills item slots from the card's item IDs through ItemManager.
 * SetBarsDuel turns raw totals into per-hero shares.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndCombatHudHero : MonoBehaviour
{
    [SerializeField]
    private Image backgroundHeroArt;

    [SerializeField]
    private Image heroImage;

    /// <summary>
    /// Picks the portrait variant as (index - 1) % 4: indexes 1 to 4 give variants 0 to 3, and 5
    /// wraps back to 0.
    /// </summary>
    [SerializeField]
    private int index = 0;

    [SerializeField]
    public Slider damageDeltBar;

    [SerializeField]
    public Slider damageTakenBar;

    [SerializeField]
    public Slider healTotalBar;

    [SerializeField]
    private Image mvpIndicator;

    [SerializeField]
    private Image heroLevelIndicator;

    [SerializeField]
    private Image deadFeedbbackX;

    [SerializeField]
    public Sprite mvpSprite;

    [SerializeField]
    public Sprite svpSprite;

    [SerializeField]
    private TextMeshProUGUI progressTextIncome;

    [SerializeField]
    private TextMeshProUGUI progressTextTotal;

    [SerializeField]
    private string progressName;

    [SerializeField]
    private string progressColorCode = "#2f5";

    [SerializeField]
    private EndCombatHudHeroItem[] slotItems;

    [SerializeField]
    public TextMeshProUGUI damageDeltText;

    [SerializeField]
    public TextMeshProUGUI damageTakenText;

    [SerializeField]
    public TextMeshProUGUI healTotalText;

    [SerializeField]
    public List<Sprite> heroLevelSprites;

    public HeroDataRework heroData;

    public void SetDeathState(bool _state)
    {
        // A dead hero shows the X, and both the X and the portrait are tinted gray; an alive hero
        // hides the X and the portrait goes back to white.
        deadFeedbbackX.enabled = _state;
        deadFeedbbackX.color = _state ? Color.gray : Color.white;
        heroImage.color = deadFeedbbackX.color;
    }

    public void SetProgressIncome(float _progress)
    {
        // With progressName "XP" and 12, this builds "XP<color=#2f5> +12</color>"; the name is
        // read at this moment, so SetProgressName must be called first.
        progressTextIncome.text = progressName + "<color=" + progressColorCode + "> +" + _progress.ToString() + "</color>";
    }

    public void SetProgressTotal(float _progress)
    {
        progressTextTotal.text = _progress.ToString();
    }

    public void SetProgressName(string _progressName)
    {
        progressName = _progressName;
    }

    public void SetHero(HeroDataRework hero)
    {
        this.heroData = hero;
        // Passing null hides the panel and the level badge; otherwise the sprite depends on both
        // the slot's variant and the hero's level.
        this.SwapHeroImage(hero ? hero.GetSprite((index - 1) % 4, hero.Level) : null);
        SetHeroLevel(hero ? hero.Level - 1 : -1);
    }

    private void SetHeroLevel(int _level)
    {
        // -1 is the hidden value; any other value is the direct index into heroLevelSprites, so
        // level 1 uses element 0.
        if (_level != -1)
        {
            heroLevelIndicator.enabled = true;
            heroLevelIndicator.sprite = heroLevelSprites[_level];
            return;
        }
        heroLevelIndicator.enabled = false;
    }

    public void SwapHeroImage(Sprite _targetHeroImage)
    {
        // A null sprite means the slot is empty, so the portrait, background, item slots and stat
        // bars are all hidden together; a sprite shows them again.
        if (_targetHeroImage == null)
        {
            if (heroImage) heroImage.enabled = false;
            if (backgroundHeroArt) backgroundHeroArt.enabled = false;

            foreach (var item in slotItems)
            {
                item.gameObject.SetActive(false);
            }
            damageDeltBar?.gameObject.SetActive(false);
            damageTakenBar?.gameObject.SetActive(false);
            healTotalBar?.gameObject.SetActive(false);
        }
        else
        {
            if (heroImage) heroImage.enabled = true;
            if (backgroundHeroArt) backgroundHeroArt.enabled = true;
            foreach (var item in slotItems)
            {
                item.gameObject.SetActive(true);
            }
            damageDeltBar?.gameObject.SetActive(true);
            damageTakenBar?.gameObject.SetActive(true);
            healTotalBar?.gameObject.SetActive(true);
        }
        // The sprite is set in both branches, so a null also clears the old portrait while the
        // panel is hidden.
        heroImage.sprite = _targetHeroImage;
    }

    public void SetBar(Slider _bar, float _value)
    {
        _bar.value = _value;
    }

    public void SetBarText(TextMeshProUGUI _textToUpdate, string _value)
    {
        _textToUpdate.text = _value;
    }

    public void SetMvpSprite(Sprite _sprite)
    {
        // Only a non-null sprite turns the indicator on; a null clears the sprite but leaves the
        // indicator's active state as it was, so hiding it needs SetMvpSpriteState(false).
        if (_sprite)
        {
            SetMvpSpriteState(true);
        }
        mvpIndicator.sprite = _sprite;
    }
    public void SetMvpSpriteState(bool _state)
    {
        mvpIndicator.gameObject.SetActive(_state);
    }

    public EndCombatHudHeroItem GetItemSlot(int _index)
    {
        // An index that is negative or past the last slot returns null instead of throwing.
        if (_index > -1 && slotItems.Length > _index)
        {
            return slotItems[_index];
        }
        else
        {
            return null;
        }
    }

    public void SetHeroDuel(DuelHeroCard heroCard)
    {
        if (heroCard == null)
        {
            SetHero(null);
            return;
        }
        // heroData takes the lookup result before the null check, and SetHero(null) then clears it
        // again.
        heroData = HeroDataManager.Instance.GetHeroByID(heroCard.ID);

        if (heroData == null)
        {
            SetHero(null);
            return;
        }
        // The portrait and the badge use the card's level, not the level stored on the hero that
        // was looked up.
        SwapHeroImage(heroData.GetSprite((index - 1) % 4, heroCard.Level));
        SetHeroLevel(heroCard.Level - 1);


        //Set Items
        for (int i = 0; i < (heroCard.Level > 1 ? 3 : 1); i++)
        {
            // Level 2 and up fills three slots, level 1 only the first. A slot past the card's
            // item list, or one whose ID ItemManager does not resolve, is shown empty with the
            // first rarity border.
            EndCombatHudHeroItem slot = GetItemSlot(i);
            if (heroCard.Items.Count <= i)
            {
                slot.SetItemNoone();
                slot.SetItemBg(ItemManager.Instance.rarityBorders[0]);
                continue;
            }

            ItemData item = ItemManager.Instance.GetItemByID(heroCard.Items[i]);
            if (item == null)
            {
                slot.SetItemNoone();
                slot.SetItemBg(ItemManager.Instance.rarityBorders[0]);
                continue;
            }

            slot.SwapItemImage(item.Sprite);
            slot.SetItemData(item);
            slot.SetItemBg(ItemManager.Instance.RarityStringToSpriteBorder(item.GetRarity()));

        }
    }

    /// <summary>
    /// Each bar is the hero's share of the team total. For example, 30 of 120 damage gives 0.25,
    /// shown as "30/25%". A total of zero gives 0.
    /// </summary>
    public void SetBarsDuel(float heroDamage, float totalDamage, float heroTaken, float totalTaken, float heroHeal, float totalHeal)
    {
        damageDeltBar.value = totalDamage > 0 ? heroDamage / totalDamage : 0;
        // The percentage is read back from the slider after it is assigned, so it shows the value
        // the slider holds, clamped to the slider's range.
        damageDeltText.text = Mathf.Round(heroDamage) + "<color=#333>/" + Mathf.Round(damageDeltBar.value * 100) + "%</color>";
        damageTakenBar.value = totalTaken > 0 ? heroTaken / totalTaken : 0;
        damageTakenText.text = Mathf.Round(heroTaken) + "<color=#333>/" + Mathf.Round(damageTakenBar.value * 100) + "%</color>";
        healTotalBar.value = totalHeal > 0 ? heroHeal / totalHeal : 0;
        healTotalText.text = Mathf.Round(heroHeal) + "<color=#333>/" + Mathf.Round(healTotalBar.value * 100) + "%</color>";
    }
}
