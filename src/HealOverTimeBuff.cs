/*
 * Activate stores the controller and owner, then starts the Heal coroutine. Stack replaces the
 * value and duration and restarts that coroutine. When the coroutine finishes, it removes the buff
 * by Id.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Heals HealValue every second for Duration seconds, credited to the buff's owner. A stacked
/// instance starts the healing over with its own value.
/// </summary>
public class HealOverTimeBuff : BuffBase
{
    public AttributeValue HealValue = new AttributeValue();
    public float Duration = 3f;

    private BuffController controller;
    private EntityController owner;
    private BuffIcon icon;
    private Coroutine healing;

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        controller = buffController;
        this.owner = owner;
        if (Sprite)
        {
            icon = buffController.RequestBuffIcon(Id);
            icon.SetUp(Sprite, true);
        }
        healing = controller.StartCoroutine(Heal());
        return true;
    }

    public override void Stack(BuffBase newInstance)
    {
        var incoming = (HealOverTimeBuff)newInstance;
        HealValue = incoming.HealValue;
        Duration = incoming.Duration;
        // Restarting begins a fresh count. Ticks already healed stay healed, and the old countdown
        // is dropped.
        controller.StopCoroutine(healing);
        healing = controller.StartCoroutine(Heal());
    }

    public override void Deactivate()
    {
        controller.StopCoroutine(healing);
    }

    private IEnumerator Heal()
    {
        var health = controller.GetComponent<Health>();
        // With Duration 3, elapsed takes 0, 1 and 2, giving three heals one second apart, the
        // first after one second. A Duration of 2.5 also gives three.
        for (float elapsed = 0; elapsed < Duration; elapsed += 1f)
        {
            yield return new WaitForSeconds(1f);
            // The negated value makes the payload non-positive, so Health.TakeDamage skips armor
            // and raises CurrentHealth. The payload still passes the target's damage modifiers.
            health.TakeDamage(new DamagePayload(-HealValue.Value, owner));
        }
        controller.RemoveBuff(Id);
    }
}
