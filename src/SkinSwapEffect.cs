/*
 * Effect that changes a target's body skin, weapon sprite and hand color using a hero ID and skin
 * index. These two values come from this object's own SkinController in Awake, or from the
 * attribute controller's SkinController in LoadAttributes. Activate then applies them to the
 * target.
 */
using UnityEngine;

public class SkinSwapEffect : EffectBase
{
    [SerializeField] private string bodySkinID = "";
    [SerializeField] private string weaponSkinID = "";

    [SerializeField] private Color handColor = Color.white;

    private int skinIndex = 0;
    /// <summary>
    /// Stays empty when no SkinController was found, and Activate then does nothing.
    /// </summary>
    private string heroID = "";

    private void Awake()
    {
        var skinController = gameObject.GetComponentPlugged<SkinController>();

        if (!skinController)
            return;

        skinIndex = skinController.SkinIndexOverride;
        heroID = skinController.HeroSkinID;
    }

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target)
            return;

        if (heroID == "") return;

        var graphicsContainer = target.GetComponent<GraphicsContainer>();
        var skinController = target.GetComponent<SkinController>();

        // Body skin
        if (bodySkinID != "")
            skinController.ChangeExtraID(bodySkinID);

        // Weapon skin
        if (weaponSkinID != "")
            SkinManager.ApplySkin(graphicsContainer.WeaponSpriteRenderer, heroID, skinIndex, weaponSkinID, target.OriginalTeam != EnummNamespace.WinTeam.Lord);

        // Hands color
        if (handColor != Color.white)
            graphicsContainer.handSpriteRenderer.color = handColor;
    }

    /// <summary>
    /// Replaces the skin source with the SkinController on the attribute controller's object;
    /// without one, the earlier values stay.
    /// </summary>
    public override void LoadAttributes(AttributeController attributeController)
    {
        if (!attributeController)
            return;

        if (!attributeController.TryGetComponent(out SkinController skinController))
            return;


        skinIndex = skinController.SkinIndexOverride;
        heroID = skinController.HeroSkinID;
    }
}
