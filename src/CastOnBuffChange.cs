/*
 * Runs configured effects on its own entity when a buff with buffId is received, stacked or
 * removed. It subscribes to the three BuffController events while enabled, and each handler
 * ignores other buff ids. A matching handler activates its list with the entity as both target and
 * owner and this GameObject as activator.
 */
using System.Collections.Generic;
using UnityEngine;

public class CastOnBuffChange : MonoBehaviour
{
    [SerializeField]
    private string buffId = "ChangeMe!";

    [SerializeField]
    private List<EffectBase> effectsReceive = new List<EffectBase>();
    [SerializeField]
    private List<EffectBase> effectsStack = new List<EffectBase>();
    [SerializeField]
    private List<EffectBase> effectsRemove = new List<EffectBase>();
    private EntityController entityController;
    private BuffController buffController;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        buffController = gameObject.GetComponentPlugged<BuffController>();
    }

    /// <summary>
    /// These subscriptions are paired with the removals in OnDisable, so a disabled component stops
    /// reacting and leaves no handler on the controller.
    /// </summary>
    private void OnEnable()
    {
        buffController.OnBuffReceive += OnBuffReceive;
        buffController.OnBuffStack += OnBuffStack;
        buffController.OnBuffRemove += OnBuffRemove;
    }

    private void OnDisable()
    {
        buffController.OnBuffReceive -= OnBuffReceive;
        buffController.OnBuffStack -= OnBuffStack;
        buffController.OnBuffRemove -= OnBuffRemove;
    }

    private void OnBuffReceive(BuffBase buffBase)
    {
        // Matching is by exact Id string, so a buff of any type matches if its id is the same.
        if (buffBase.Id != buffId)
        {
            return;
        }

        effectsReceive.ForEach(x => x.Activate(entityController, entityController, gameObject));
    }

    private void OnBuffStack(BuffBase buffBase)
    {
        if (buffBase.Id != buffId)
        {
            return;
        }

        effectsStack.ForEach(x => x.Activate(entityController, entityController, gameObject));
    }

    private void OnBuffRemove(BuffBase buffBase)
    {
        if (buffBase.Id != buffId)
        {
            return;
        }

        effectsRemove.ForEach(x => x.Activate(entityController, entityController, gameObject));
    }
}
