/*
 * Pairs a skill GameObject with the threshold fields inherited from ThresholdObject.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillBonusInfo : ThresholdObject
{
    public GameObject Skill;
}
