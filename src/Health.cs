using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;

/// <summary>
/// Hit points from the entity's "hp" attribute. Damage passes the modifiers in priority order and
/// the target's armor; at zero a lethal hit kills.
/// </summary>
public class Health : MonoBehaviour
{
    public bool IsHero;

    /// <summary>
    /// Positive for damage taken, zero or negative for healing.
    /// </summary>
    public Action<float> OnChangedEvent;
    public Action<Health> OnDiedEvent;
    /// <summary>
    /// Raised on the damage source's Health before its damage lands.
    /// </summary>
    public Action<DamagePayload> OnBeforeCausingDamageTrigger;
    public DamageModifiers OnBeforeDamageDealt = new DamageModifiers();

    private AttributeController attributeController;
    private EntityController entityController;
    private float maxHealth;

    public float CurrentHealth { get; private set; }
    public float MaxHealth => maxHealth;
    public bool IsDead { get; private set; }

    private void Awake()
    {
        attributeController = GetComponent<AttributeController>();
        entityController = GetComponent<EntityController>();
        maxHealth = attributeController.GetAttribute("hp").Value;
        CurrentHealth = maxHealth;
        attributeController.OnAttributeChange += OnAttributeChange;
    }

    private void OnDestroy()
    {
        attributeController.OnAttributeChange -= OnAttributeChange;
    }

    /// <summary>
    /// A change of "hp" moves the current hit points by the same amount.
    /// </summary>
    private void OnAttributeChange(string key)
    {
        if (key != "hp") return;
        float newMax = attributeController.GetAttribute("hp").Value;
        CurrentHealth = Mathf.Clamp(CurrentHealth + newMax - maxHealth, 0, newMax);
        maxHealth = newMax;
    }

    public void TakeDamage(DamagePayload payload)
    {
        if (IsDead) return;
        payload.Target = entityController;
        payload = OnBeforeDamageDealt.Run(payload);
        if (payload.Owner && payload.Owner.TryGetComponent(out Health source))
            source.OnBeforeCausingDamageTrigger?.Invoke(payload);

        float amount = payload.Value;
        if (amount > 0)
            amount = Mathf.Max(0, amount - attributeController.GetAttribute("armor").Value);
        Change(amount);

        if (CurrentHealth <= 0 && payload.IsLethal)
            Die();
    }

    /// <summary>
    /// Heals a fraction of the maximum: a payload of 0.2 heals twenty percent.
    /// </summary>
    public void AddPercentage(DamagePayload payload)
    {
        if (IsDead) return;
        Change(-payload.Value * maxHealth);
    }

    private void Change(float amount)
    {
        float before = CurrentHealth;
        CurrentHealth = Mathf.Clamp(CurrentHealth - amount, 0, maxHealth);
        OnChangedEvent?.Invoke(before - CurrentHealth);
    }

    public void Die()
    {
        if (IsDead) return;
        IsDead = true;
        CurrentHealth = 0;
        OnDiedEvent?.Invoke(this);
        if (DeathTriggerManager.Instance)
            DeathTriggerManager.Instance.OnEntityDie?.Invoke(entityController);
        Destroy(gameObject);
    }

    /// <summary>
    /// Damage modifiers by priority, lowest first; added and removed as (priority, modifier) pairs.
    /// </summary>
    public class DamageModifiers
    {
        private readonly List<(int priority, Func<DamagePayload, DamagePayload> modifier)> modifiers = new List<(int, Func<DamagePayload, DamagePayload>)>();

        public static DamageModifiers operator +(DamageModifiers list, (int priority, Func<DamagePayload, DamagePayload> modifier) entry)
        {
            list.modifiers.Add(entry);
            return list;
        }

        public static DamageModifiers operator -(DamageModifiers list, (int priority, Func<DamagePayload, DamagePayload> modifier) entry)
        {
            list.modifiers.Remove(entry);
            return list;
        }

        public DamagePayload Run(DamagePayload payload)
        {
            foreach (var (_, modifier) in modifiers.OrderBy(x => x.priority).ToList())
                payload = modifier(payload);
            return payload;
        }
    }
}
