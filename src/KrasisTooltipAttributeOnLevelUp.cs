/*
 * Holds inspector-assigned lists of mutation attribute operators and attribute controllers, plus a
 * hero data reference, as serialized fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class KrasisTooltipAttributeOnLevelUp : MonoBehaviour
{
    [SerializeField] private List<MutationAttributeOperator> mutationAttributes = new List<MutationAttributeOperator>();
    [SerializeField] private List<AttributeController> krasisAttributes = new List<AttributeController>();
    [SerializeField] private HeroDataRework heroDataRework;

    void OnOwnerLevelUp(int newLevel)
    {
    }
}
