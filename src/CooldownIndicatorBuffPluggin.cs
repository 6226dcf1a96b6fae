/*
 * Mirrors a CooldownLegoSkill on the unit's BuffController. Entering cooldown gives an empty buff
 * with the cooldown's duration under a fixed id, and the reset removes that buff.
 */
using UnityEngine;

/// <summary>
/// Shows a shared cooldown as a buff icon on its unit while the cooldown runs.
/// </summary>
public class CooldownIndicatorBuffPluggin : MonoBehaviour
{
    [SerializeField] private string buffId = "cooldownIndicator";
    [SerializeField] private Sprite buffSprite;

    private CooldownLegoSkill cooldown;
    private BuffController buffController;

    private void Awake()
    {
        buffController = gameObject.GetComponentPlugged<BuffController>();
    }

    /// <summary>
    /// Nothing shows until this links a cooldown; linking twice subscribes the handlers twice.
    /// </summary>
    public void SetCooldownReal(CooldownLegoSkill cooldownLego)
    {
        cooldown = cooldownLego;
        cooldown.OnCooldownEnter += OnCooldownEnter;
        cooldown.OnCooldownReset += OnCooldownReset;
    }

    private void OnDestroy()
    {
        // Without a linked cooldown there is nothing to unsubscribe.
        if (cooldown == null) return;
        cooldown.OnCooldownEnter -= OnCooldownEnter;
        cooldown.OnCooldownReset -= OnCooldownReset;
    }

    /// <summary>
    /// If the id is still held, ReceiveBuff stacks this buff into the held one.
    /// </summary>
    private void OnCooldownEnter(float duration) => buffController.ReceiveBuff(new EmptyBuff(buffId, buffSprite, duration));

    private void OnCooldownReset() => buffController.RemoveBuff(buffId);
}
