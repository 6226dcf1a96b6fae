/*
 * A skill wrapper that forwards to another skill only when units are found within range, or only
 * when none are found if invertCondition is set. Pets can optionally be ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HoldForEnemyInRangeSkill : BaseSkill
{
    [SerializeField]
    private bool invertCondition;
    [SerializeField]
    private float range = 3;
    [SerializeField]
    private bool ignorePets;
    [SerializeField]
    private BaseSkill skill;
    private EntityController entity;

    public float GetRange()
    {
        return range;
    }
    public void SetRange(float value)
    {
        // Capped at 30, with no lower bound.
        range = Mathf.Min(30, value);
    }
    private void Awake()
    {
        entity = gameObject.GetComponentPlugged<EntityController>();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = invertCondition ? Color.red : Color.green;
        Gizmos.DrawWireSphere(transform.position, range);
    }

    public override bool TrySkill(out float cooldown)
    {
        // we want to return cooldown 0 in any occasion to ignore cooldowns so the attack is attempted again and again until conditions are met.
        cooldown = 0;

        TargetSelectionHelper.GetAllUnitsInRadius(transform.position, range, out List<EntityController> enemyEntities, entity.Team, false, false);
        if (ignorePets)
        {
            enemyEntities = enemyEntities.Where(x => !x.IsOfTag("pet")).ToList();
        }

        // XOR with invertCondition: normally an empty list blocks the skill, and inverted a
        // non-empty list does; for example, empty (true) ^ true is false, so the inner skill is
        // tried.
        if (enemyEntities.IsEmpty() ^ invertCondition)
        {
            return false;
        }

        return skill.TrySkill(out cooldown); ;
    }
}
