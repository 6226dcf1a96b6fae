/*
 * Reports the hero's current mutation and mutation zone to the achievement manager in two cases:
 * when the hero enters the party outside of a load, and when its KrasisMutation attribute changes.
 * The subscriptions follow enable and disable. Both event overloads funnel into the parameterless
 * method. That method builds one string from the mutation value's text followed by the zone
 * value's text.
 */
using UnityEngine;

public class BiomancerAchievementController : MonoBehaviour
{
    TooltipAttributeOperator tooltipAttributeOperator;
    AttributeController attributeController;

    private void Awake()
    {
        tooltipAttributeOperator = gameObject.GetComponentPlugged<TooltipAttributeOperator>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }
    private void OnEnable()
    {
        tooltipAttributeOperator.OnEnterParty += TriggerAchievement;
        attributeController.OnAttributeChange += TriggerAchievement;
    }
    private void OnDisable()
    {
        tooltipAttributeOperator.OnEnterParty -= TriggerAchievement;
        attributeController.OnAttributeChange -= TriggerAchievement;
    }
    void TriggerAchievement(bool isLoad)
    {
        if (isLoad)
            return;

        TriggerAchievement();
    }
    void TriggerAchievement(string attKey)
    {
        // Changes to other attributes, including KrasisMutationZone itself, do not trigger a
        // report.
        if (attKey != "KrasisMutation")
            return;
        TriggerAchievement();
    }
    void TriggerAchievement()
    {
        var mutation = attributeController.GetAttribute("KrasisMutation").Value.ToString() ?? "";
        mutation += $"{attributeController.GetAttribute("KrasisMutationZone").Value}";
        AchievementManager.Instance?.KaijuCombinations(mutation);
    }
}
