using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skin a unit wears: the hero's equipped one, unless an override index is set, and which of
/// the skin's sprites its body shows.
/// </summary>
public class SkinController : MonoBehaviour
{
    public string HeroSkinID;
    public int SkinIndexOverride = -1;
    public List<SkinData> Skins = new List<SkinData>();

    private string extraID = "";

    private int SkinIndex => SkinIndexOverride >= 0 ? SkinIndexOverride : SkinManager.GetHeroEquippedSkinIndex(HeroSkinID);

    private bool IsEnemy => TryGetComponent(out EntityController entity) && entity.OriginalTeam != CombatSpawner.Teams.Allies;

    public SkinData GetSkinData() => Skins.Find(x => x.Index == SkinIndex);

    public Sprite GetSprite() => GetSprite(extraID);

    public Sprite GetSprite(string id) => GetSkinData()?.GetSprite(id, IsEnemy);

    /// <summary>
    /// Shows the skin's sprite of that id on the unit's body.
    /// </summary>
    public void ChangeExtraID(string id)
    {
        extraID = id;
        var graphics = GetComponent<GraphicsContainer>();
        var sprite = GetSprite(id);
        if (graphics && graphics.BodySpriteRenderer && sprite) graphics.BodySpriteRenderer.sprite = sprite;
    }
}
