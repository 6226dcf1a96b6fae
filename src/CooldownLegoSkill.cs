/*
 * Tracks one cooldown. Entering it scales the base time by the entity's haste, clears OffCooldown
 * and starts a wait. When the wait ends, the flag is set again and the reset is raised.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A cooldown shared by the parts that wait on it, scaled by the entity's "cdr" haste.
/// </summary>
public class CooldownLegoSkill : MonoBehaviour
{
    [SerializeField] private float cooldown = 5f;

    public Action<float> OnCooldownEnter;
    public Action OnCooldownReset;

    private AttributeController attributeController;

    public bool OffCooldown { get; private set; } = true;

    private void Awake()
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }

    public void EnterCooldown()
    {
        // Example: a base of 5 with 25 haste gives 5*100/125 = 4 seconds. Without an
        // AttributeController the base time is used as is.
        var duration = attributeController ? attributeController.CalculateCooldown(new AttributeValue(cooldown, 0)) : cooldown;
        OffCooldown = false;
        // Entering again restarts the wait, so only the latest timer sets the flag back.
        StopAllCoroutines();
        StartCoroutine(Reset(duration));
        OnCooldownEnter?.Invoke(duration);
    }

    private IEnumerator Reset(float duration)
    {
        yield return new WaitForSeconds(duration);
        OffCooldown = true;
        OnCooldownReset?.Invoke();
    }
}
