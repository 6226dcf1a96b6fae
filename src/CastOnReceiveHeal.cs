/*
 * Tries nextSkill whenever the Health component reports a change of zero or less; positive changes
 * are ignored, and the handler is attached only while enabled.
 */
using UnityEngine;

public class CastOnReceiveHeal : MonoBehaviour
{
    [SerializeField]
    private BaseSkill nextSkill;
    private Health health;

    private void Awake()
    {
        health = gameObject.GetComponentPlugged<Health>();
    }

    private void OnEnable()
    {
        health.OnChangedEvent += OnChange;
    }

    private void OnDisable()
    {
        health.OnChangedEvent -= OnChange;
    }

    private void OnChange(float change)
    {
        if (change > 0)
        {
            return;
        }

        nextSkill.TrySkill(out _);
    }
}
