/*
 * Checks components that cast a follow-up skill when a unit's state changes: time spent moving,
 * received heals, standing still, combat state, a pinwheel speed cycle and a quiver bounce. Each
 * test spawns one 100-hp unit and attaches a disabled TestSkill. It wires that skill into the
 * trigger through Probe.On field values, advances the engine by frame counts, then reads the
 * skill's Fired times. Walk supplies movement for triggers that react to motion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriggerTests : World
{
    private readonly EntityController unit;

    public TriggerTests() => unit = Content.Spawn(Content.Unit("unit", ("hp", 100)), 1, Vector2.zero);

    /// <summary>
    /// Move is called before each step, so the unit is moving on every frame that is stepped.
    /// </summary>
    private void Walk(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            unit.GetComponent<MovementController>().Move(Vector2.right);
            Engine.Step();
        }
    }

    [Fact]
    public void CastAfterMovingFiresOnceTheUnitHasMovedLongEnough()
    {
        // A disabled skill stays out of the unit's loop, so Fired counts only casts made by the
        // trigger.
        var skill = TestSkill.On(unit, enabled: false);
        Probe.On<CastAfterMovingXSeconds>(unit, ("nextSkill", skill));
        // 140 walking frames fire nothing; after 50 frames at rest, 20 more walking frames fire
        // exactly once.
        Walk(140);
        Assert.Empty(skill.Fired);
        Engine.Step(50);
        Walk(20);
        Assert.Single(skill.Fired);
    }

    [Fact]
    public void CastOnReceiveHealFiresOnHealsOnly()
    {
        var skill = TestSkill.On(unit, enabled: false);
        Probe.On<CastOnReceiveHeal>(unit, ("nextSkill", skill));
        var health = unit.GetComponent<Health>();
        // Damage alone must not fire; the percentage heal fires, leaving one cast.
        health.TakeDamage(new DamagePayload(10, null));
        health.AddPercentage(new DamagePayload(0.05f, null));
        Assert.Single(skill.Fired);
    }

    [Fact]
    public void CastOnStillFillsTheBarSlowsAndCastsUnlessTheUnitMoves()
    {
        var bar = Probe.On<CastingBar>(unit);
        var skill = TestSkill.On(unit, enabled: false);
        var cooldown = Probe.On<CooldownLegoSkill>(unit);
        var still = Probe.On<CastOnStillLego>(unit, ("nextSkill", skill), ("cooldownLego", cooldown));
        var buffs = unit.GetComponent<BuffController>();
        // After 51 still frames the bar is about half full and the slow buff is applied.
        Engine.Step(51);
        Assert.InRange(bar.Value, 0.45f, 0.55f);
        Assert.True(buffs.TryGetBuff("CastOnStillSlow", out _));

        // One frame of movement removes the slow; after 110 more frames the skill has fired once,
        // the bar has reset to 0 and the cooldown is running.
        Walk(1);
        Assert.False(buffs.TryGetBuff("CastOnStillSlow", out _));
        Engine.Step(110);
        Assert.Single(skill.Fired);
        Assert.Equal(0f, bar.Value);
        Assert.False(cooldown.OffCooldown);
        Assert.False(buffs.TryGetBuff("CastOnStillSlow", out _));

        still.enabled = false;
        still.enabled = true;
        // With the cdr attribute added, the bar reaches about half in 26 frames instead of 51.
        unit.GetComponent<AttributeController>().AddAttributeValue("cdr", new AttributeValue(0, 100));
        still.Enable();
        Engine.Step(26);
        Assert.InRange(bar.Value, 0.45f, 0.55f);
        still.Disable();
        Assert.False(buffs.TryGetBuff("CastOnStillSlow", out _));
    }

    [Fact]
    public void KeepCastingAfterStillCastsOnItsCooldownWhileStill()
    {
        var skill = TestSkill.On(unit, cooldown: 0.5f, enabled: false);
        Probe.On<KeepCastingAfterStillLego>(unit, ("castingSkill", skill), ("stillDelay", 1f));
        // The unit rests 40 frames, moves once, then rests 100; the first cast is expected between
        // 1.75 and 1.9 seconds, and the 0.5 cooldown allows 2 or 3 casts.
        Engine.Step(40);
        Walk(1);
        Engine.Step(100);
        Assert.InRange(skill.Fired.Count, 2, 3);
        Assert.InRange(skill.Fired[0], 1.75f, 1.9f);
    }

    [Fact]
    public void OutOfCombatFiresAfterQuietTimeAndEnterCombatOnDamage()
    {
        var (enter, leave) = (TestSkill.On(unit, enabled: false), TestSkill.On(unit, enabled: false));
        Probe.On<OutOfCombatLego>(unit, ("enterCombatSkill", enter), ("outOfCombatSkill", leave));
        // Damage at frame 100 fires the enter skill; 140 quiet frames are not enough for the leave
        // skill, but 20 more fire it.
        Engine.Step(100);
        unit.GetComponent<Health>().TakeDamage(new DamagePayload(5, null));
        Engine.Step(140);
        Assert.Single(enter.Fired);
        Assert.Empty(leave.Fired);
        Engine.Step(20);
        Assert.Single(leave.Fired);
    }

    [Fact]
    public void PinwheelStepsThroughItsSpeedTableEverySixSteps()
    {
        var skill = TestSkill.On(unit, enabled: false);
        var speed = Probe.On<GenericAttributeEffect>(unit);
        Probe.On<BluePinwheelVariantSpeed>(unit, ("nextSkill", skill), ("genericAttributeSpeed", speed));
        // Within 13 steps the skill fires twice, the speed multiplier reaches 45 and the
        // BluePinwheel buff is present.
        Engine.Step(13);
        Assert.Equal(2, skill.Fired.Count);
        Assert.Equal(45f, speed.BonusValue.Mult);
        Assert.True(unit.GetComponent<BuffController>().TryGetBuff("BluePinwheel", out _));
    }

    [Fact]
    public void QuiverBouncesBackToItsScaleWhenTheSkillFires()
    {
        var skill = TestSkill.On(unit, enabled: false);
        var quiver = new GameObject("quiver").transform;
        Probe.On<QuiverOnSkillActivation>(unit, ("skill", skill), ("quiverTransform", quiver));
        Engine.Step();
        // Calling TrySkill directly raises OnSkillActivated; the quiver scale overshoots above
        // 1.2, then settles to 1 within 20 frames.
        skill.TrySkill(out _);
        Engine.Step();
        Assert.True(quiver.localScale.x > 1.2f);
        Engine.Step(20);
        Assert.Equal(1f, quiver.localScale.x, 3);
    }
}
