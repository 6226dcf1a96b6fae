using System.Collections.Generic;

/// <summary>
/// The skins each hero wears; index 0 is the hero's own look.
/// </summary>
public static class SkinManager
{
    private static Dictionary<string, int> equippedSkins = new Dictionary<string, int>();

    public static int GetHeroEquippedSkinIndex(string heroID) => equippedSkins.TryGetValue(heroID, out var index) ? index : 0;
}
