/*
 * Spawns a configured entity at the closest unit in range, or at full range along the line toward
 * it, on the caster's team, and turns the caster to face that unit.
 */
using UnityEngine;

public class InvokeAtTargetSkill : BaseSkill
{
    [SerializeField] private bool invokeAtMaxRange;
    [SerializeField] private EntityController spawnedEntity;
    [SerializeField] private float cooldown = 1f;
    [SerializeField] private float range = 10f;
    [SerializeField] private bool showAttackAnim = true;
    
    AttributeController attributeController;
    EntityController entity;
    GraphicsContainer graphicsContainer;
    AttributeValue cooldownAttribute;

    private void Awake()
    {
        entity = gameObject.GetComponentPlugged<EntityController>();
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();

        cooldownAttribute = new AttributeValue(cooldown, 0f);
    }

    public override bool TrySkill(out float cooldown)
    {
        cooldown = attributeController.CalculateCooldown(cooldownAttribute);

        // With no unit in range the skill fails, but the cooldown has already been set.
        if (!TargetSelectionHelper.GetClosestUnitInRadius(transform.position, range, out var target, entity.Team)) return false;

        Vector3 spawnPos = target.transform.position;
        if (invokeAtMaxRange)
        {
            // Ray normalizes its direction, so GetPoint(range) lies exactly range units from the
            // caster: caster at the origin, target at (3, 0, 4) and range 10 give (6, 0, 8).
            Ray ray = new Ray(transform.position, target.transform.position - transform.position);
            spawnPos = ray.GetPoint(range);
        }
        EntityController spawned = Instantiate(
            spawnedEntity, 
            spawnPos, 
            Quaternion.identity);

        spawned.LinkTeam(entity);
        spawned.gameObject.SetActive(true);

        // The caster faces the target even when the spawn point lies beyond it.
        graphicsContainer.LookAt(target.transform.position);

        if (showAttackAnim) graphicsContainer.AttackAnimation();

        return true;
    }
}
