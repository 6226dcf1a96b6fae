/*
 * When triggered, this skill picks up to summonCount units that GetAllUnitsInRadius returns within
 * 30 for the owner's team, preferring units not yet picked. For each pick it shows a spawn effect
 * on a 1.25-radius circle around that unit. After 0.35 to 0.45 seconds it fires the
 * InvokeAtTargetEffect with that offset. TrySkill always succeeds with zero cooldown and hands the
 * work to SummonRoutine, which starts one delayed summon every 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;

public class SaberMeleeSummon : BaseSkill
{
    [SerializeField] FadeAndDie spawnFX;
    [SerializeField] Color spawnFXColor;

    [SerializeField] int summonCount = 3;

    [SerializeField] InvokeAtTargetEffect inokeEffect;

    /// <summary>
    /// Shared with SummonDelay, which reads it before SummonRoutine increments it, so summons are
    /// numbered 0 to summonCount-1.
    /// </summary>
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
        var pickedSoFar = new List<EntityController>();
        index = 0;
        while(index < summonCount)
        {
            yield return new WaitForSeconds(0.1f);

            if (!TargetSelectionHelper.GetAllUnitsInRadius(transform.position, 30, out var list, entityController.Team)) yield break;

            // Prefers unpicked units. Once all are used it repeats a random earlier pick, and it
            // stops if there is none.
            var target = list.Where(x => !pickedSoFar.Contains(x)).Random();
            if (!target) target = pickedSoFar.Random();
            if (!target) yield break;

            pickedSoFar.Add(target);

            StartCoroutine(SummonDelay(target));
            index++;
        }
    }

    IEnumerator SummonDelay(EntityController target)
    {
        // With 3 summons, index 1 gives an angle of about 2.09 radians, so the offset is roughly
        // (0.87, -0.5) times 1.25.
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
