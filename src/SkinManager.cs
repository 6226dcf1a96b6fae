using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Every hero's skins: which are bought and which each hero wears, kept in the player's
/// preferences. Index 0 is the hero's own look.
/// </summary>
public static class SkinManager
{
    public static Action<string> OnHeroEquipSkin;

    private static string EquipKey(string heroID) => "skinEquipped_" + heroID;

    public static int GetHeroEquippedSkinIndex(string heroID) => PlayerPrefs.GetInt(EquipKey(heroID), 0);

    /// <summary>
    /// The skins of each hero in the roster, by skin index.
    /// </summary>
    public static Dictionary<string, List<SkinData>> GetAllSkins() =>
        HeroDataManager.Instance.allHeroPool
            .Where(x => x.TryGetComponent(out SkinController _))
            .ToDictionary(x => x.ID, x => x.GetComponent<SkinController>().Skins.OrderBy(s => s.Index).ToList());

    public static bool IsSkinEquipped(SkinData skin) => GetHeroEquippedSkinIndex(skin.HeroID) == skin.Index;

    /// <summary>
    /// Pays the skin's cost from the quest rewards; false when they do not cover it.
    /// </summary>
    public static bool UnlockSkin(SkinData skin)
    {
        if (skin.Unlocked) return true;
        if (QuestManager.Coins < skin.Cost) return false;
        QuestManager.Coins -= skin.Cost;
        skin.Unlocked = true;
        if (WickedSaveManager.Instance) WickedSaveManager.Instance.SaveAll();
        return true;
    }

    public static void EquipSkin(SkinData skin)
    {
        PlayerPrefs.SetInt(EquipKey(skin.HeroID), skin.Index);
        OnHeroEquipSkin?.Invoke(skin.HeroID);
    }

    public static void UnequipSkin(SkinData skin)
    {
        PlayerPrefs.DeleteKey(EquipKey(skin.HeroID));
        OnHeroEquipSkin?.Invoke(skin.HeroID);
    }

    /// <summary>
    /// Puts a skin's sprite of that id on the renderer: the enemy variant for the enemy side.
    /// </summary>
    public static void ApplySkin(SpriteRenderer renderer, string heroID, int skinIndex, string skinID, bool enemy)
    {
        var hero = HeroDataManager.Instance.GetHeroByID(heroID);
        if (!hero || !hero.TryGetComponent(out SkinController skins)) return;
        var index = skinIndex >= 0 ? skinIndex : GetHeroEquippedSkinIndex(heroID);
        var sprite = skins.Skins.Find(x => x.Index == index)?.GetSprite(skinID, enemy);
        if (sprite) renderer.sprite = sprite;
    }
}
