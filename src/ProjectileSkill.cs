/*
 * Base for skills that launch projectiles. Awake collects the caster's attribute controller,
 * entity and graphics, and wraps the serialized cooldown in an AttributeValue. LoadAttributes
 * hands the caster's attributes to every effect in ProjectileEffects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A skill that launches DummyProjectiles carrying its effects.
/// </summary>
public abstract class ProjectileSkill : BaseSkill
{
    [SerializeField] private float cooldown = 1f;
    public float Range = 5f;
    public DummyProjectile DummyProjectilePrefab;
    public Sprite[] ProjectileSprites = new Sprite[0];
    public List<EffectBase> ProjectileEffects = new List<EffectBase>();
    public ProjectileMoveInjector Move;
    public ProjectileTargeterInjector Targeter;

    protected AttributeController AttributeController;
    protected AttributeValue CooldownAttribute;
    protected EntityController Entity;
    protected GraphicsContainer GraphicsContainer;

    /// <summary>
    /// Virtual so subclasses can extend it; an override that skips base.Awake leaves the protected
    /// references null.
    /// </summary>
    protected virtual void Awake()
    {
        AttributeController = gameObject.GetComponentPlugged<AttributeController>();
        Entity = gameObject.GetComponentPlugged<EntityController>();
        GraphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
        // The cooldown is read once here, so changing the serialized field afterwards leaves
        // CooldownAttribute as it was.
        CooldownAttribute = new AttributeValue(cooldown, 0);
    }

    /// <summary>
    /// The effects take the caster's current attributes.
    /// </summary>
    protected void LoadAttributes()
    {
        // Every effect loads from the same controller; an empty list does nothing.
        ProjectileEffects.ForEach(x => x.LoadAttributes(AttributeController));
    }
}
