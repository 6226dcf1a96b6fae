/*
 * Gives the entity a permanent attribute buff scaled by a count. The count is the sum of baseCount
 * over all enabled SaberStatBoost components, plus, every 0.2 seconds, the team units within 30
 * tagged neither hero nor saberpet. A counter buff shows the same count. Only the first component
 * on an entity creates the buffs and runs the updater.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;

public class SaberStatBoost : MonoBehaviour
{
    [SerializeField] string buffId = "saber-ap";
    [SerializeField] string attId = "ap";
    [SerializeField] AttributeValue attValuePerPet = new AttributeValue(1f, 0f);
    [SerializeField] int baseCount = 3;

    [SerializeField] Sprite buffSprite;

    /// <summary>
    /// Static, so every enabled instance adds its baseCount to one shared total and takes it away
    /// again when disabled.
    /// </summary>
    static int sumBases;
    int lastUpdateCount;

    EntityController entityController;
    BuffController buffController;

    GenericAttributeBuff genericAttributeBuff;
    GenericCounterBuff genericCounterBuff;

    void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        buffController = gameObject.GetComponentPlugged<BuffController>();
    }

    private void OnEnable()
    {
        sumBases += baseCount;
    }

    private void OnDisable()
    {
        sumBases -= baseCount;
    }

    void Start()
    {
        if (buffController.TryGetBuff(buffId, out _)) return;

        genericAttributeBuff = new GenericAttributeBuff()
        {
            Id = buffId,
            AttributeKey = attId,
            AttributeValue = attValuePerPet * (float)sumBases,
            Duration = -1f,
        };

        genericCounterBuff = new GenericCounterBuff(sumBases, buffId + "Icon", buffSprite)
        {
            RemoveOnZero = false,
        };

        buffController.ReceiveBuff(genericAttributeBuff, entityController);
        buffController.ReceiveBuff(genericCounterBuff, entityController);
        StartCoroutine(StatUpdater());
    }

    IEnumerator StatUpdater()
    {

        while (true)
        {
            yield return new WaitForSeconds(0.2f);

            if ((TargetSelectionHelper.GetAllUnitsInRadius(transform.position, 30, out var list, entityController.Team, true)))
            {
                // With sumBases 3 and two untagged units nearby, petCount becomes 5, so the
                // attribute becomes attValuePerPet times 5.
                int petCount = list.Where((x) => !x.IsOfTag("hero") && !x.IsOfTag("saberpet")).Sum((x) => 1);
                petCount += sumBases;
                genericAttributeBuff.ChangeAttribute(attValuePerPet * (float)petCount);
                // The second argument is true only when the count differs from the previous tick.
                genericCounterBuff.SetValue(petCount, !(lastUpdateCount == petCount));
                lastUpdateCount = petCount;
            }
        }
    }

    
}
