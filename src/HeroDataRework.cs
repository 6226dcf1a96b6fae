using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hero definition on a hero prefab, and the hero's progress in the run.
/// </summary>
public class HeroDataRework : MonoBehaviour
{
    public string ID;
    public string Name;
    public int Level = 1;
    public int Tokens;
    public List<ItemData> Items = new List<ItemData>();
    public Texture Icon;
    public Sprite Sprite;
    public ZoneId Zone;
    public EntityController DuelPrefab;

    /// <summary>
    /// Raised when the player pets the hero.
    /// </summary>
    public Action OnPet;
}
