/*
 * When triggered, this skill summons summonCount times around its own entity. Every 0.1 seconds it
 * starts a coroutine that shows a spawn effect on a 1.25-radius circle around the owner. After
 * 0.35 to 0.45 seconds that coroutine fires the InvokeAtTargetEffect with the same offset.
 * TrySkill always returns true with zero cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wicked;

public class SaberRangedSummon : BaseSkill
{
    [SerializeField] FadeAndDie spawnFX;
    [SerializeField] Color spawnFXColor;

    [SerializeField] int summonCount = 3;

    [SerializeField] InvokeAtTargetEffect inokeEffect;

    int index;

    EntityController entityController;
    AttributeController attributeController;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }

    public override bool TrySkill(out float cooldown)
    {
        cooldown = 0f;
        StartCoroutine(SummonRoutine());
        return true;
    }

    IEnumerator SummonRoutine()
    {
        index = 0;
        while (index < summonCount)
        {
            yield return new WaitForSeconds(0.1f);

            StartCoroutine(SummonDelay(entityController));
            index++;
        }
    }

    IEnumerator SummonDelay(EntityController target)
    {
        // index is read before SummonRoutine increments it, which spreads the summons evenly. With
        // 4 summons, index 2 lands straight below the owner at about (0, -1.25).
        var angle = 6.28f * ((float)index / summonCount);
        var summonPosOffset = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle));
        summonPosOffset *= 1.25f;

        var spawnedFX = Instantiate(spawnFX, target.transform.position + summonPosOffset, Quaternion.identity, null);
        spawnedFX.SetUp(spawnFXColor, false);
        spawnedFX.Activate(0.35f, 1f);

        yield return new WaitForSeconds(0.35f + Random.value * 0.1f);

        inokeEffect.SummonOffset = summonPosOffset;
        inokeEffect.LoadAttributes(attributeController);
        inokeEffect.Activate(target, entityController, gameObject);
    }
}
