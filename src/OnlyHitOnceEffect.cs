/*
 * Lets child effects hit each target only once per combat wave. Targets are remembered on first
 * activation, and further calls for them are ignored until CombatSpawner's end-wave event clears
 * the list. That subscription exists only while enabled, and CombatSpawner.Instance must exist at
 * that time.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnlyHitOnceEffect : EffectBase
{
    [SerializeField]
    private List<EffectBase> effects = new List<EffectBase>();

    private List<EntityController> knownEntities = new List<EntityController>();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target || knownEntities.Contains(target))
        {
            return;
        }

        knownEntities.Add(target);

        effects.ForEach(x => x.Activate(target, owner, activator));
    }

    public override void LoadAttributes(AttributeController attributeController)
    {
        effects.ForEach(x => x.LoadAttributes(attributeController));
    }

    private void OnEnable()
    {
        CombatSpawner.Instance.OnEndWave += ClearList;
    }

    private void OnDisable()
    {
        CombatSpawner.Instance.OnEndWave -= ClearList;
    }

    private void ClearList()
    {
        knownEntities.Clear();
    }
}
