/*
 * When given a target, swaps the body and weapon sprites and tints the hands on the graphics
 * container fetched from this effect's own object in Awake, not on the target.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class HeroSwapArtEffect : EffectBase
{
    [SerializeField]
    private Sprite bodySprite;
    [SerializeField]
    private Sprite weaponSprite;
    [SerializeField]
    private Color handColor = Color.white;

    private GraphicsContainer graphicsContainer;

    private void Awake()
    {
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
    }

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if(!target){
            return;
        }

        // Unset sprites leave the current ones in place.
        if(bodySprite){
            graphicsContainer.BodySpriteRenderer.sprite = bodySprite;
        }

        if(weaponSprite){
            graphicsContainer.WeaponSpriteRenderer.sprite = weaponSprite;
        }

        // White means "leave unchanged", so this effect can't recolor the hands to white.
        if(handColor != Color.white){
            graphicsContainer.handSpriteRenderer.color = handColor;
        }
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
