using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One skin of a hero: its sprites by id ("" is the body), an enemy-side variant of each, its
/// sounds, and its price. Index 0 is the hero's own look, always owned.
/// </summary>
public class SkinData : ScriptableObject
{
    public int Index;
    public string HeroID;
    public bool Hide;
    public int Cost = 100;
    [SerializeField] private List<SkinSprite> sprites = new List<SkinSprite>();
    [SerializeField] private List<SkinSFX> sfx = new List<SkinSFX>();

    private string UnlockKey => "skinUnlocked_" + HeroID + Index;

    public bool Unlocked
    {
        get => Index == 0 || PlayerPrefs.GetInt(UnlockKey, 0) == 1;
        set => PlayerPrefs.SetInt(UnlockKey, value ? 1 : 0);
    }

    public Sprite GetHeroSkin(bool enemy) => GetSprite("", enemy);

    /// <summary>
    /// The sprite for an id; the enemy variant where one is set. Null when the skin has no such
    /// sprite.
    /// </summary>
    public Sprite GetSprite(string id, bool enemy = false)
    {
        var entry = sprites.Find(x => x.ID == id);
        if (entry == null) return null;
        return enemy && entry.EnemySprite ? entry.EnemySprite : entry.Sprite;
    }

    public SkinSFX GetSFX(string id) => sfx.Find(x => x.ID == id);

    [Serializable]
    public class SkinSprite
    {
        public string ID;
        public Sprite Sprite;
        public Sprite EnemySprite;
    }
}
