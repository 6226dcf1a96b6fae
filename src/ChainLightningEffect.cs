/*
 * Hits a target and then hops at random to nearby units, applying child effects to each one and
 * drawing a link through them. Activate resets the hit list, and JumpToNext recursively adds a
 * random unvisited unit within jumpRange of the last one. Every collected unit then gets the
 * effects, and the link is rebuilt from the owner, or from the activator when there is no owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChainLightningEffect : EffectBase
{
    [SerializeField]
    private int jumps = 4;
    [SerializeField]
    private float jumpRange = 1.5f;
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    [SerializeField]
    private TargetType targetType;
    [SerializeField]
    private LinkFXEffect linkFXEffect;
    /// <summary>
    /// Shared across calls and cleared at the start of each Activate; it stores the chain order and
    /// keeps a unit from being picked twice.
    /// </summary>
    private List<EntityController> jumpedTargets = new List<EntityController>();
    private int team;


    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target)
        {
            return;
        }

        jumpedTargets.Clear();
        jumpedTargets.Add(target);

        // The first target counts as one hit, so jumps 4 gives at most three more hops, stopping
        // early when no new unit is in range.
        JumpToNext(jumps - 1, target);

        var positions = new Vector3[jumpedTargets.Count];
        for (int i = 0; i < jumpedTargets.Count; i++)
        {
            var jTarget = jumpedTargets[i];
            positions[i] = jTarget.transform.position;
            effects.ForEach(x => x.Activate(jTarget, owner, activator));
        }

        var startTransform = owner ? owner.transform : activator.transform;
        var targetsTransform = jumpedTargets.Select(x=>x.transform).ToList();

        linkFXEffect.EndLink();
        linkFXEffect.CreateLink(startTransform, targetsTransform);
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        var entity = attributeController.GetComponent<EntityController>();
        
        // Team -1 is passed for TargetType.All; otherwise the owner's team is used, and team keeps
        // its default until LoadAttributes has run.
        team = targetType == TargetType.All ? -1 : entity.Team;

        effects.ForEach(x => x.LoadAttributes(attributeController));
    }

    private void JumpToNext(int remainingJumps, EntityController lastJumped)
    {
        if (remainingJumps <= 0)
        {
            return;
        }

        var bAlly = targetType == TargetType.Ally;
        List<EntityController> allUnitsInRadius;

        if (!TargetSelectionHelper.GetAllUnitsInRadius(
            lastJumped.transform.position,
            jumpRange,
            out allUnitsInRadius,
            team,
            bAlly,
            false
        ))
        {
            return;
        }

        foreach (var passedTarget in jumpedTargets)
        {
            allUnitsInRadius.Remove(passedTarget);
        }

        if (allUnitsInRadius.IsEmpty())
        {
            return;
        }

        var randomEntity = allUnitsInRadius.Random();
        jumpedTargets.Add(randomEntity);
        remainingJumps--;
        JumpToNext(remainingJumps, randomEntity);
    }

}
