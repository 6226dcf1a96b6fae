using UnityEngine;

/// <summary>
/// Summons an entity at the target plus SummonOffset, on the owner's team.
/// </summary>
public class InvokeAtTargetEffect : EffectBase
{
    [SerializeField] private EntityController spawnedEntity;

    public Vector3 SummonOffset;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target) return;
        var summon = Instantiate(spawnedEntity, target.transform.position + SummonOffset, Quaternion.identity);
        if (owner) summon.LinkTeam(owner);
        summon.gameObject.SetActive(true);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
    }
}
