/*
 * Spawns a copy of a configured entity at the king's position on the caster's team, turns the
 * caster toward that spot and plays its attack animation, failing only when there is no king.
 */
using UnityEngine;

public class InvokeAtKingSkill : BaseSkill
{
    [SerializeField] private EntityController spawnedEntity;
    [SerializeField] private float cooldown = 1f;
    EntityController entity;
    AttributeController attributeController;
    AttributeValue cooldownAttribute;
    GraphicsContainer graphicsContainer;
    
    private void Awake()
    {
        entity = gameObject.GetComponentPlugged<EntityController>();
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();

        cooldownAttribute = new AttributeValue(cooldown, 0f);
    }

    /// <summary>
    /// The out parameter hides the field of the same name; the configured value reaches it through
    /// cooldownAttribute built in Awake, and the cooldown is reported even when the skill fails.
    /// </summary>
    public override bool TrySkill(out float cooldown)
    {
        cooldown = attributeController.CalculateCooldown(cooldownAttribute);

        var kingController = KingController.Instance;
        
        if (!kingController) return false;

        Vector3 spawnPos = kingController.transform.position;

        EntityController spawned = Instantiate(
            spawnedEntity, 
            spawnPos, 
            Quaternion.identity);

        // The clone is given the caster's team before it is activated.
        spawned.LinkTeam(entity);
        spawned.gameObject.SetActive(true);

        graphicsContainer.LookAt(spawnPos);
        graphicsContainer.AttackAnimation();

        return true;
    }
}
