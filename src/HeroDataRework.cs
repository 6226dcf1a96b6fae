using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The hero definition on a hero prefab, and the hero's progress in the run.
/// </summary>
public class HeroDataRework : MonoBehaviour, IPointerClickHandler
{
    public string ID;
    public string Name;
    public int Level = 1;
    public int Tokens;
    public List<ItemData> Items = new List<ItemData>();
    public Texture Icon;
    [SerializeField] private Sprite sprite;
    public ZoneId Zone;
    public List<SynergyData> HeroSynergies = new List<SynergyData>();
    public EntityController DuelPrefab;

    /// <summary>
    /// Raised when the player pets the hero.
    /// </summary>
    public Action OnPet;

    [SerializeField] private int tokensPerLevel = 3;

    private const int MaxLevel = 3;

    public bool IsMaxLevel => Level >= MaxLevel;

    /// <summary>
    /// The portrait: the equipped skin's, else the hero's own.
    /// </summary>
    public Sprite Sprite
    {
        get
        {
            var skin = TryGetComponent(out SkinController skins) ? skins.Skins.Find(x => x.Index == SkinManager.GetHeroEquippedSkinIndex(ID)) : null;
            var portrait = skin ? skin.GetHeroSkin(false) : null;
            return portrait ? portrait : sprite;
        }
        set => sprite = value;
    }

    /// <summary>
    /// The portrait for a panel position at a level: the sprite override's, when the hero has one.
    /// </summary>
    public Sprite GetSprite(int variant, int level)
    {
        var spriteOverride = GetComponent<HeroSpriteOverride>();
        return spriteOverride ? spriteOverride.GetSprite(variant, level) : Sprite;
    }

    /// <summary>
    /// A click on the hero pets it.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        OnPet?.Invoke();
    }

    /// <summary>
    /// One token of XP; a full set of tokens raises the level. False at the top level, which takes
    /// no more XP.
    /// </summary>
    public bool AddXP()
    {
        if (Level >= MaxLevel) return false;
        Tokens++;
        if (Tokens >= tokensPerLevel)
        {
            Tokens = 0;
            Level++;
        }
        return true;
    }
}
