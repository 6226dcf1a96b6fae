/*
 * Fires an enter-combat skill whenever the health change event reports a positive value. It fires
 * an out-of-combat skill once offCombatDelay seconds pass with no further positive change. One
 * timer coroutine is restarted on each hit, so only the latest hit starts the countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OutOfCombatLego : MonoBehaviour
{
    [SerializeField] private bool startOffCombat;
    [SerializeField] private BaseSkill enterCombatSkill;
    [SerializeField] private BaseSkill outOfCombatSkill;
    [SerializeField] private float offCombatDelay = 3f;

    private Health health;
    private Coroutine coroutineRef;

    private void Awake()
    {
        health = gameObject.GetComponentPlugged<Health>();
    }

    private IEnumerator Start()
    {
        health.OnChangedEvent += DamageTaken;
        if (startOffCombat)
        {
            // Delays the out-of-combat skill by one frame, so it runs after the first frame's
            // Start calls.
            yield return null;
            outOfCombatSkill.TrySkill(out var _);
        } 
        else
        {
            ResetTimer();
        }
    }

    private void DamageTaken(float value)
    {
        if (value <= 0) return;

        enterCombatSkill.TrySkill(out var _);
        ResetTimer();
    }

    private void ResetTimer()
    {
        // Stopping the old countdown keeps only one timer alive.
        if (coroutineRef != null) StopCoroutine(coroutineRef);
        coroutineRef = StartCoroutine(Timer());
    }

    private IEnumerator Timer()
    {
        yield return new WaitForSeconds(offCombatDelay);
        outOfCombatSkill.TrySkill(out var _);
    }
}
