/*
 * Exercises the unit movement behaviours by spawning 100-hp units on teams 1 and 2, attaching one
 * movement component with Probe.On and then advancing the simulation with Engine.Step. Each test
 * then checks positions, distances or facing. The constructor builds a CombatSpawner before every
 * test, and the on-screen check reads CombatSpawner.Instance. DuelMovementTests does the same for
 * the duel movements, which are also driven by a cooldown skill, buffs, tags and attributes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MovementTests : World
{
    /// <summary>
    /// Every unit comes from this one 100-hp prefab, so the 1-point hits used below hurt a unit
    /// without killing it.
    /// </summary>
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));

    public MovementTests() => Content.Build<CombatSpawner>("spawner");

    /// <summary>
    /// Vector2.Distance takes the positions through the implicit Vector3-to-Vector2 conversion, so
    /// only x and y are compared.
    /// </summary>
    private static float Distance(Component a, Component b) => Vector2.Distance(a.transform.position, b.transform.position);

    [Fact]
    public void StandAloneWalksToTheClosestEnemyAndStopsInsideItsStopRadius()
    {
        // The enemy starts 5 units away on the x axis.
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var enemy = Content.Spawn(prefab, 2, new Vector2(5, 0));
        Probe.On<StandAloneMovement>(unit);
        Engine.Step(150);
        // After 150 steps the gap must lie between 0.9 and 1, so the unit stopped just short of 1
        // unit instead of reaching the enemy.
        Assert.InRange(Distance(unit, enemy), 0.9f, 1f);
        Engine.Step(20);
        // Twenty more steps must leave the gap in the same band, so the unit holds there rather
        // than drifting or oscillating.
        Assert.InRange(Distance(unit, enemy), 0.9f, 1f);
    }

    [Fact]
    public void AvoidanceFleesNearEnemiesAndClosesInOnFarOnes()
    {
        // shy starts 1.5 from the enemy on the same row, while bold starts about 6.8 away (dx 5.5,
        // dy 4).
        var shy = Content.Spawn(prefab, 1, new Vector2(-1, 2));
        var bold = Content.Spawn(prefab, 1, new Vector2(-5, -2));
        var enemy = Content.Spawn(prefab, 2, new Vector2(0.5f, 2));
        Probe.On<AvoidanceMovement>(shy);
        Probe.On<AvoidanceMovement>(bold);
        Engine.Step(25);
        // In the near case shy must have widened its 1.5 gap past 2.
        Assert.True(Distance(shy, enemy) > 2f);
        // In the far case bold must have gained at least 0.5 along x, toward the enemy.
        Assert.True(bold.transform.position.x > -4.5f);
    }

    [Fact]
    public void AvoidanceDashesAlongTheEdgeAndWhenHurt()
    {
        // cornered sits at x 7 with its enemy 1.5 to its left, so a straight retreat would push it
        // further right.
        var cornered = Content.Spawn(prefab, 1, new Vector2(7, 0));
        Content.Spawn(prefab, 2, new Vector2(5.5f, 0));
        Probe.On<AvoidanceMovement>(cornered);
        var hurt = Content.Spawn(prefab, 1, new Vector2(-4.2f, 3));
        // -4.2 + 4.2 puts this enemy at x 0, on the same row as hurt and 4.2 to its right.
        Content.Spawn(prefab, 2, new Vector2(-4.2f + 4.2f, 3));
        Probe.On<AvoidanceMovement>(hurt, ("runOnDamageTaken", true));
        Engine.Step(2);
        // The hit lands after two steps and carries null where the pet test passes the enemy.
        hurt.GetComponent<Health>().TakeDamage(new DamagePayload(1, null));
        Engine.Step(60);
        // Both units began on a horizontal line with their enemy, so a vertical move above 1 shows
        // a sideways dash; cornered must also still be on screen.
        Assert.True(Mathf.Abs(cornered.transform.position.y) > 1f);
        Assert.True(CombatSpawner.Instance.IsOnScreen(cornered.transform.position));
        Assert.True(Mathf.Abs(hurt.transform.position.y - 3) > 1f);
    }

    [Fact]
    public void PetChasesEnemiesElseStaysNearTheKingAndFleesWhenHit()
    {
        // The king starts 8 units from the pet, and no enemy exists yet.
        var king = Content.Spawn(prefab, 1, new Vector2(-5, 0));
        king.gameObject.AddComponent<KingController>();
        var pet = Content.Spawn(prefab, 1, new Vector2(3, 0));
        Probe.On<PetKitingMovement>(pet);
        Engine.Step(200);
        // With no enemy present, the pet must settle within 3.6 of the king.
        Assert.True(Distance(pet, king) < 3.6f);

        var enemy = Content.Spawn(prefab, 2, new Vector2(-3, 0));
        Engine.Step(100);
        Assert.True(Distance(pet, enemy) < 1.1f);
        // The hit names the enemy, and with no step in between the pet must already face away from
        // it: a dot above 0.6 is within about 53 degrees.
        pet.GetComponent<Health>().TakeDamage(new DamagePayload(1, enemy));
        Vector2 away = (pet.transform.position - enemy.transform.position).normalized;
        Assert.True(Vector2.Dot(pet.transform.right, away) > 0.6f);
        Engine.Step(40);
        Assert.True(Distance(pet, enemy) > 2f);
    }

    [Fact]
    public void ChaserFollowsTheKing()
    {
        var king = Content.Spawn(prefab, 1, new Vector2(4, 1));
        king.gameObject.AddComponent<KingController>();
        var chaser = Content.Spawn(prefab, 1, Vector2.zero);
        Probe.On<ChaseKingMovement>(chaser);
        Engine.Step(100);
        Assert.True(Distance(chaser, king) < 1f);
        // Moving the king directly checks that the chaser follows its current position, not the
        // first one.
        king.transform.position = new Vector3(-4, 0);
        Engine.Step(200);
        Assert.True(Distance(chaser, king) < 1f);
    }

    [Fact]
    public void CowardRunsToTheNearestCornerAndFiresItsArrivalEffectsThere()
    {
        // Seen from (4, -1), the expected nearest corner is the lower right one at (7.5, -3.5).
        var coward = Content.Spawn(prefab, 1, new Vector2(4, -1));
        var probe = Probe.New();
        Probe.On<CornerCowardMovement>(coward, ("effectsOnArrival", new List<EffectBase> { probe }));
        Engine.Step(50);
        // After 50 steps the coward has not arrived, so no arrival effect has fired.
        Assert.Empty(probe.Hits);
        Engine.Step(100);
        Assert.True(Vector2.Distance(coward.transform.position, new Vector2(7.5f, -3.5f)) < 1f);
        // More than 10 hits means the effects keep firing while it stays in the corner; each hit
        // has the coward as both target and owner.
        Assert.True(probe.Hits.Count > 10);
        Assert.All(probe.Hits, hit => Assert.Equal((coward, coward), hit));
    }
}

public class DuelMovementTests : World
{
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));

    public DuelMovementTests() => Content.Build<CombatSpawner>("spawner");

    [Fact]
    public void ArtificerGathersScrapUntilItHasArmorThenStopsToCast()
    {
        var artificer = Content.Spawn(prefab, 1, Vector2.zero);
        // The scrap is an allied unit retyped as a skill and tagged artificerscrap, 3 units to the
        // right.
        var scrap = Content.Spawn(prefab, 1, new Vector2(3, 0));
        scrap.Type = EntityType.Skill;
        scrap.Tags.Add("artificerscrap");
        // The movement gets this same cooldown instance, so EnterCooldown calls below steer it.
        var cooldown = Probe.On<CooldownLegoSkill>(artificer, ("cooldown", 0.5f));
        Probe.On<DuelArtificerMovement>(artificer, ("cooldownLegoSkill", cooldown));
        Engine.Step(50);
        // Without armor, after 50 steps it must be heading for the scrap, between x 1.5 and 2.5.
        Assert.InRange(artificer.transform.position.x, 1.5f, 2.5f);

        // With 2 armor and a fresh cooldown, its position must stop changing between step 30 and
        // step 60.
        artificer.GetComponent<AttributeController>().AddAttributeValue("armor", 2);
        cooldown.EnterCooldown();
        Engine.Step(30);
        var stopped = artificer.transform.position;
        Engine.Step(30);
        Assert.Equal(stopped, artificer.transform.position);
        // Re-entering the cooldown must set it moving again within 20 steps.
        cooldown.EnterCooldown();
        Engine.Step(20);
        Assert.NotEqual(stopped, artificer.transform.position);
    }

    [Fact]
    public void HuntressKeepsNearItsNestAndHuntsMarkedUnits()
    {
        var huntress = Content.Spawn(prefab, 1, new Vector2(1, 0));
        var enemy = Content.Spawn(prefab, 2, new Vector2(-5, 2));
        var cooldown = Probe.On<CooldownLegoSkill>(huntress);
        var melee = TestSkill.On(huntress, enabled: false);
        Probe.On<DuelHuntressMovement>(huntress, ("cooldownLegoSkill", cooldown), ("meleeSkill", melee));
        Engine.Step(100);
        // While the enemy is unmarked, the huntress starting at (1, 0) must stay within 1.5 of
        // (1.5, 0).
        Assert.True(Vector2.Distance(huntress.transform.position, new Vector2(1.5f, 0)) < 1.5f);

        // The HuntressHunted buff marks the enemy, and 200 steps later the huntress must be within
        // 1.1 of it.
        enemy.GetComponent<BuffController>().ReceiveBuff(new EmptyBuff("HuntressHunted"));
        Engine.Step(200);
        Assert.True(Vector2.Distance(huntress.transform.position, enemy.transform.position) < 1.1f);
    }

    [Fact]
    public void RogueSwitchesItsEffectsWithItsStealthAndForcesStealthWhenPassiveTooLong()
    {
        var rogue = Content.Spawn(prefab, 1, Vector2.zero);
        var (aggressive, passive) = (Probe.New(), Probe.New());
        var stealth = TestSkill.On(rogue, enabled: false);
        Probe.On<DuelRogueMovement>(rogue, ("stealthSkill", stealth), ("effectsAggressive", new List<EffectBase> { aggressive }), ("effectsPassive", new List<EffectBase> { passive }));
        var buffs = rogue.GetComponent<BuffController>();
        buffs.ReceiveBuff(new EmptyBuff("RogueStealth"));
        buffs.RemoveBuff("RogueStealth");
        // Gaining and then losing the RogueStealth buff, with no step between, must hit each
        // effect list exactly once.
        Assert.Equal((1, 1), (aggressive.Hits.Count, passive.Hits.Count));
        Engine.Step(160);
        // Staying out of stealth for 160 steps must make the movement fire the stealth skill
        // exactly once.
        Assert.Single(stealth.Fired);
    }
}
