using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One skin of a hero: its sprites and sounds.
/// </summary>
public class SkinData : ScriptableObject
{
    public int Index;
    public string HeroID;
    [SerializeField] private List<SkinSFX> sfx = new List<SkinSFX>();

    public SkinSFX GetSFX(string id) => sfx.Find(x => x.ID == id);
}
