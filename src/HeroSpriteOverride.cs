/*
 * Picks a per-position sprite once level reaches minLevel (default -1, so any level), else the
 * hero data's base sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroSpriteOverride : MonoBehaviour
{
    [SerializeField] HeroDataRework heroData;
    [SerializeField] int minLevel = -1;
    [SerializeField] List<Sprite> sprites = new List<Sprite>(){null, null, null, null};

    public Sprite GetSprite(int pos, int level)
    {
        if (minLevel <= level)
            return sprites[pos];
        return heroData.Sprite;
    }
}
