using System.Collections.Generic;
using UnityEngine;

/// <summary>Test helper: a skill that fires when allowed and records when it fired.</summary>
public class TestSkill : BaseSkill
{
    public bool CanFire = true;
    public float Cooldown = 1f;
    public readonly List<float> Fired = new List<float>();

    public override bool TrySkill(out float cooldown)
    {
        cooldown = Cooldown;
        if (!CanFire) return false;
        Fired.Add(Time.time);
        OnSkillActivated?.Invoke();
        return true;
    }

    /// <summary>A skill on a unit; a disabled one does not join the unit's loop.</summary>
    public static TestSkill On(Component unit, int priority = 0, float cooldown = 1f, bool enabled = true)
    {
        var skill = Content.Build<TestSkill>("skill", s =>
        {
            s.transform.SetParent(unit.transform, false);
            s.SetField("priority", priority);
            s.Cooldown = cooldown;
            s.enabled = enabled;
        });
        return skill;
    }
}
