using UnityEngine;

/// <summary>
/// Shows a visual effect at the target, or here when there is none.
/// </summary>
public class FXEffect : EffectBase
{
    [SerializeField] private GameObject fxPrefab;
    [SerializeField] private float lifetime = 1f;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!fxPrefab) return;
        var fx = Instantiate(fxPrefab, target ? target.transform.position : transform.position, Quaternion.identity);
        fx.SetActive(true);
        Destroy(fx, lifetime);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
