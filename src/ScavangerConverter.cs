/*
 * Converts a scavenge stack attribute into attack stats. Each time the stack reaches
 * conversionRate, it loses that amount and ad and ap each gain gainedAttValue. It also takes a
 * share of ad and ap from same-team heroes that die. At combat end it writes the stack and the
 * number of conversions to the hero's saved attributes. A scavenger tag limits each entity to one
 * converter, and outside duel mode a counter buff mirrors the stack.
 */
using UnityEngine;
using Wicked;

public class ScavangerConverter : MonoBehaviour
{
    [SerializeField] string scavangeKey = "scavangeStack";
    [SerializeField] Sprite buffSprite;
    [SerializeField] float conversionRate = 5f;
    [SerializeField] float statStealConversion = 25f;
    [SerializeField] AttributeValue gainedAttValue = new AttributeValue(0.1f, 0f);

    EntityController entityController;
    AttributeController attributeController;
    AttributeController attributeSaveData;
    BuffController buffController;
    HeroDataRef heroDataRef;

    GenericCounterBuff counterRef;

    int triggersThisRound;
    bool statsSaved;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        // A second converter on an already tagged entity removes itself.
        if (entityController.IsOfTag("scavenger"))
        {
            Destroy(this);
            return;
        }
        entityController.Tags.Add("scavenger");
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
        buffController = gameObject.GetComponentPlugged<BuffController>();
        heroDataRef = gameObject.GetComponentPlugged<HeroDataRef>();
        
        // Without savable hero data, attributeSaveData stays null, and the null-conditional calls
        // in SaveStats then write nothing.
        if (!heroDataRef.CanSaveData) return;
        attributeSaveData = heroDataRef.HeroData.GetComponent<AttributeController>();
    }

    void Start()
    {
        if (DuelProgressManager.IsGameModeDuel) return;

        // The counter starts at the stack's current flat value, truncated to an int.
        var att = attributeController.GetAttribute(scavangeKey);
        counterRef = new GenericCounterBuff((int)att.Flat, scavangeKey, buffSprite)
        {
            RemoveOnZero = false
        };
        buffController.ReceiveBuff(counterRef, null);
    }

    private void OnEnable()
    {
        DeathTriggerManager.Instance.OnEntityDie += AbsorbStats;
        CombatSpawner.Instance.OnCombatEnd += SaveStats;
        if (attributeController)
        {
            attributeController.OnAttributeChange += OnAttChange;
        }
    }

    private void OnDisable()
    {
        DeathTriggerManager.Instance.OnEntityDie -= AbsorbStats;
        if (attributeController)
        {
            attributeController.OnAttributeChange -= OnAttChange;
        }
        CombatSpawner.Instance.OnCombatEnd -= SaveStats;
    }

    void OnAttChange(string attKey)
    {
        if (attKey != scavangeKey) return;

        var att = attributeController.GetAttribute(scavangeKey);
        // With conversionRate 5 and a flat value of 7, the stack drops to 2, triggersThisRound
        // becomes 1, and ad and ap each gain gainedAttValue.
        if (att.Flat < conversionRate)
        {
            counterRef?.SetValue((int)att.Flat, false);
            return;
        }

        att.Flat -= conversionRate;
        counterRef?.SetValue((int)att.Flat, true);
        triggersThisRound += 1;
        attributeController.SetAttribute(scavangeKey, att);
        attributeController.AddAttributeValue("ad", gainedAttValue);
        attributeController.AddAttributeValue("ap", gainedAttValue);
    }
    
    void SaveStats()
    {
        // This guard lets the save run once per component, even if combat ends again.
        if (statsSaved) return;
        statsSaved = true;

        var scavangeAtt = attributeController.GetAttribute(scavangeKey);
        attributeSaveData?.SetAttribute(scavangeKey, scavangeAtt);

        // Conversions are replayed on the saved data one per trigger, rather than copying the live
        // ad and ap values.
        for (int i = 0; i < triggersThisRound; i++)
        {
            attributeSaveData?.AddAttributeValue("ad", gainedAttValue);
            attributeSaveData?.AddAttributeValue("ap", gainedAttValue);
        }
    }

    void AbsorbStats(EntityController dyingEntity)
    {
        if (dyingEntity == entityController) return;
        if (dyingEntity.Team != entityController.Team || !dyingEntity.IsOfTag("hero")) return;


        var dyingAttributeController = dyingEntity.GetComponent<AttributeController>();
        // A dying hero with an ad value of 40 and statStealConversion 25 adds 40 * 25 / 100 = 10
        // to this entity's ad.
        var dyingAD = dyingAttributeController.GetAttribute("ad").Value * statStealConversion / 100;
        var dyingAP = dyingAttributeController.GetAttribute("ap").Value * statStealConversion / 100;

        this.attributeController.AddAttributeValue("ad", dyingAD);
        this.attributeController.AddAttributeValue("ap", dyingAP);
    }
}
