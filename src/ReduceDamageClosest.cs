/*
 * Multiplies incoming damage by damageReduction when the attacker is near the entity, or far from
 * it when invert is set. An EmptyBuff marker stops a second component on the same entity from
 * hooking again.
 */
using UnityEngine;

public class ReduceDamageClosest : MonoBehaviour
{
    [SerializeField] float distance = 2f;
    [SerializeField] float damageReduction = 0.8f;
    [SerializeField] bool invert;

    private EntityController entityController;
    private BuffController buffController;
    private Health health;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        buffController = gameObject.GetComponentPlugged<BuffController>();
        health = gameObject.GetComponentPlugged<Health>();
    }

    void Start()    
    {
        if (buffController.TryGetBuff("SigilReduction", out _)) return;

        buffController.ReceiveBuff(new EmptyBuff("SigilReduction"), entityController);

        health.OnBeforeDamageDealt += (1, (DamagePayload payload) =>
        {
            if (!payload.Owner || !entityController || payload.Owner == entityController) return payload;
            // With distance 2 and invert false, an attacker 3 away passes unchanged, while one at
            // 1.5 has its value multiplied by 0.8.
            if ((Vector3.Distance(payload.Owner.transform.position, entityController.transform.position) > distance) != invert) return payload;

            payload.Value *= damageReduction;
            return payload;
        });
    }
}
