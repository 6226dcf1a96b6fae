/*
 * Appends its configured effects to the OnHitController on the same object once, in Start; nothing
 * here removes them again.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnHitRegisterer : MonoBehaviour
{
    [SerializeField]
    private List<EffectBase> effectList = new List<EffectBase>();

    private OnHitController onHitController;

    private void Start()
    {
        onHitController = gameObject.GetComponentPlugged<OnHitController>();

        foreach (var effect in effectList)
        {
            onHitController.AddEffect(effect);
        }
    }
}
