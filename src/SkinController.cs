using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skin a unit wears: the hero's equipped one, unless an override index is set.
/// </summary>
public class SkinController : MonoBehaviour
{
    public string HeroSkinID;
    public int SkinIndexOverride = -1;
    [SerializeField] private List<SkinData> skins = new List<SkinData>();

    public SkinData GetSkinData()
    {
        var index = SkinIndexOverride >= 0 ? SkinIndexOverride : SkinManager.GetHeroEquippedSkinIndex(HeroSkinID);
        return skins.Find(x => x.Index == index);
    }
}
