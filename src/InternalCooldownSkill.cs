/*
 * Wraps another skill with an extra gate: when the wrapped skill fires, its cooldown is passed
 * through, and further attempts are refused until an internal timer, scaled by the attribute
 * controller, runs out.
 */
using UnityEngine;

public class InternalCooldownSkill : BaseSkill
{
    [SerializeField] private BaseSkill skill;
    [SerializeField] private float interCooldown = 1f, startingCooldown;
    float timer;
    AttributeController attributeController;
    private void Awake()
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();

        timer = Time.time + startingCooldown;
    }
    public override bool TrySkill(out float cooldown)
    {
        cooldown = 0f;

        if(timer > Time.time) return false;

        if(!skill.TrySkill(out cooldown)) return false;

        timer = Time.time + attributeController.CalculateCooldown(new AttributeValue(interCooldown, 0));

        return true;
    }
}
