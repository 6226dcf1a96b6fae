/*
 * Runs effects on its entity at four points in the life of a stacking buff with buffId: when it is
 * received, when it gains a stack, when it reaches its maximum, and when it is removed. Receiving
 * the buff stores it and subscribes to its stack events, and removal unsubscribes. OnEnable and
 * OnDisable add or drop those subscriptions for the stored buff, along with the BuffController
 * ones.
 */
using System.Collections.Generic;
using UnityEngine;

public class StackingAttributePlugin : MonoBehaviour
{
    [SerializeField]
    private string buffId = "ChangeMe!";

    [SerializeField]
    private List<EffectBase> effectsStacksFirst = new List<EffectBase>();
    [SerializeField]
    private List<EffectBase> effectsStacksGain = new List<EffectBase>();
    [SerializeField]
    private List<EffectBase> effectsStacksMax = new List<EffectBase>();
    [SerializeField]
    private List<EffectBase> effectsStacksEnd = new List<EffectBase>();
    private EntityController entityController;
    private BuffController buffController;
    private StackingAttributeBuff stackingBuff;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        buffController = gameObject.GetComponentPlugged<BuffController>();
    }

    private void OnEnable()
    {
        buffController.OnBuffReceive += OnBuffReceive;
        buffController.OnBuffRemove += OnBuffRemove;
        // Reattaches to a buff received earlier, so stack events are followed again after the
        // component is re-enabled.
        if (stackingBuff != null)
        {
            stackingBuff.OnStacksGain += ActivateStacksGain;
            stackingBuff.OnStacksMax += ActivateStacksMax;
        }
    }

    private void OnDisable()
    {
        buffController.OnBuffReceive -= OnBuffReceive;
        buffController.OnBuffRemove -= OnBuffRemove;
        if (stackingBuff != null)
        {
            stackingBuff.OnStacksGain -= ActivateStacksGain;
            stackingBuff.OnStacksMax -= ActivateStacksMax;
        }
    }

    private void OnBuffReceive(BuffBase buff)
    {
        if (buff.Id != buffId)
        {
            return;
        }

        // A buff with the right id but another type leaves stackingBuff null and triggers no
        // effects.
        stackingBuff = buff as StackingAttributeBuff;
        if (stackingBuff == null)
        {
            return;
        }

        effectsStacksFirst.ForEach(x => x.Activate(entityController, entityController, gameObject));

        stackingBuff.OnStacksGain += ActivateStacksGain;
        stackingBuff.OnStacksMax += ActivateStacksMax;
    }

    private void OnBuffRemove(BuffBase buff)
    {
        if (buff.Id != buffId)
        {
            return;
        }

        // End effects run for any removed buff with the id, before the null check, even one that
        // was not a stacking buff.
        effectsStacksEnd.ForEach(x => x.Activate(entityController, entityController, gameObject));

        if (stackingBuff == null)
        {
            return;
        }

        stackingBuff.OnStacksGain -= ActivateStacksGain;
        stackingBuff.OnStacksMax -= ActivateStacksMax;
    }

    private void ActivateStacksMax()
    {
        effectsStacksMax.ForEach(x => x.Activate(entityController, entityController, gameObject));
    }

    private void ActivateStacksGain()
    {
        effectsStacksGain.ForEach(x => x.Activate(entityController, entityController, gameObject));
    }
}
