/*
 * Attack-animation effect. Each activation bounces the weapon from 1.75 times its scale down to
 * normal over 0.3 seconds, then turns the graphics toward the target. It loads no attributes.
 */
using DG.Tweening;
using UnityEngine;

public class IndependentAttackAnimEffect : EffectBase
{
    [SerializeField] private Transform weaponTransform;
    GraphicsContainer graphicsContainer;
    private void Awake()
    {
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
    }
    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        weaponTransform.DOScale(Vector3.one, 0.3f)
                                .From(Vector3.one * 1.75f).SetEase(Ease.OutBounce);
        // A missing or self target still gets the bounce, but no facing change.
        if (!target || target == owner)
        {
            return;
        }
        graphicsContainer.LookAt(target.transform, 2f);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        
    }
}
