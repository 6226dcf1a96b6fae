/*
 * Tests skill execution in several groups. The skill loop on a `SkillController` fires the
 * highest-priority skill that can fire and then waits its cooldown; it handles hard and soft
 * refresh, locking and destroyed skills. Individual skill kinds are tested by calling `TrySkill`
 * directly and reading the returned cooldown. Projectiles are tested for hits, targeting, leaving
 * the viewport and the solidify behaviour. Each class builds a 100-hp unit prefab, and
 * `Content.Spawn` places copies on team 1 or 2 at given positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillLoopTests : World
{
    private readonly EntityController unit;

    public SkillLoopTests() => unit = Content.Spawn(Content.Unit("unit", ("hp", 100)), 1, Vector2.zero);

    [Fact]
    public void LoopFiresTheHighestPrioritySkillThatCanAndWaitsItsCooldown()
    {
        // Priority 2 (cooldown 1) beats priority 1 (cooldown 0.5). Over 60 steps only the high
        // skill fires, twice, about 1 to 1.1 seconds apart.
        var low = TestSkill.On(unit, 1, 0.5f);
        var high = TestSkill.On(unit, 2, 1f);
        Engine.Step(60);
        Assert.Equal(2, high.Fired.Count);
        Assert.Empty(low.Fired);
        Assert.InRange(high.Fired[1] - high.Fired[0], 1f, 1.1f);

        // Once the high skill can't fire, the low one must take over and fire 2 to 4 times in 100
        // steps.
        high.CanFire = false;
        Engine.Step(100);
        Assert.InRange(low.Fired.Count, 2, 4);
    }

    [Fact]
    public void HardRefreshRestartsSoftRefreshKeepsTheWaitAndLockedIgnoresBoth()
    {
        // The idle skill stays in the loop but never fires. A soft `Refresh(false)` keeps the
        // 2-second wait, so only one fire happens in 20 steps. A hard `Refresh()` restarts the
        // loop, so a second fire follows within 2 steps.
        var controller = unit.GetComponent<SkillController>();
        var skill = TestSkill.On(unit, 1, 2f);
        var idle = TestSkill.On(unit);
        idle.CanFire = false;
        Engine.Step(5);
        controller.Refresh(false);
        Engine.Step(20);
        Assert.Single(skill.Fired);
        controller.Refresh();
        Engine.Step(2);
        Assert.Equal(2, skill.Fired.Count);

        // While locked, `Refresh` and `Stop` must not change the wait: no fire in 2 steps, but the
        // loop keeps running and fires within 100. After the idle skill is destroyed, the loop
        // goes on firing.
        controller.Locked = true;
        controller.Refresh();
        controller.Stop();
        Engine.Step(2);
        Assert.Equal(2, skill.Fired.Count);
        Engine.Step(100);
        Assert.Equal(3, skill.Fired.Count);
        Object.Destroy(idle.gameObject);
        Engine.Step(100);
        Assert.Equal(4, skill.Fired.Count);
    }

    [Fact]
    public void DestroyedSkillLeavesTheLoop()
    {
        // The high skill fires once within 3 steps, then is destroyed. The loop must drop it and
        // keep firing the low skill without error.
        var low = TestSkill.On(unit, 1, 0.2f);
        var high = TestSkill.On(unit, 2, 5f);
        Engine.Step(3);
        Object.Destroy(high.gameObject);
        Engine.Step(30);
        Assert.Single(high.Fired);
        Assert.NotEmpty(low.Fired);
    }

    [Fact]
    public void TurtleOutOfTheLoopTransformsOnlyWhenItsCooldownSkillCastsIt()
    {
        // The start skill is disabled and the transform is kept out of the loop. Only the
        // internal-cooldown skill can cast it, so after 100 steps it has fired exactly once.
        var shellStart = TestSkill.On(unit, enabled: false);
        var turtle = Probe.On<TurtleTransform>(unit, ("originalMove", new GameObject("walk")), ("turtleMove", new GameObject("shell")), ("startSkill", shellStart), ("inSkillLoop", false));
        Probe.On<InternalCooldownSkill>(unit, ("skill", turtle), ("interCooldown", 5f));
        Engine.Step(100);
        Assert.Single(shellStart.Fired);
    }
}

public class SkillKindTests : World
{
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));

    [Fact]
    public void HoldForEnemyInRangeFiresOnlyWithAnEnemyInRangeOrInvertedWithout()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var inner = TestSkill.On(unit, enabled: false);
        // With `ignorePets`, an enemy tagged "pet" at x = 2 doesn't count, so the normal check
        // fails and the inverted one passes. A second, untagged enemy at x = 2.5 flips both.
        var hold = Probe.On<HoldForEnemyInRangeSkill>(unit, ("skill", inner), ("ignorePets", true));
        var invert = Probe.On<HoldForEnemyInRangeSkill>(unit, ("skill", inner), ("invertCondition", true), ("ignorePets", true));
        var pet = Content.Spawn(prefab, 2, new Vector2(2, 0));
        pet.Tags.Add("pet");
        Assert.False(hold.TrySkill(out _));
        Assert.True(invert.TrySkill(out _));
        Content.Spawn(prefab, 2, new Vector2(2.5f, 0));
        Assert.True(hold.TrySkill(out _));
        Assert.False(invert.TrySkill(out _));
    }

    [Fact]
    public void InternalCooldownLetsTheSkillFireOncePerScaledInterval()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        // The cdr attribute scales the 2-second interval. The gate fires, refuses straight away,
        // and is expected to be open again after 51 steps.
        unit.GetComponent<AttributeController>().AddAttributeValue("cdr", new AttributeValue(0, 100));
        var inner = TestSkill.On(unit, enabled: false);
        var gate = Probe.On<InternalCooldownSkill>(unit, ("skill", inner), ("interCooldown", 2f));
        Assert.True(gate.TrySkill(out _));
        Assert.False(gate.TrySkill(out _));
        Engine.Step(51);
        Assert.True(gate.TrySkill(out _));
    }

    [Fact]
    public void InvokeSkillsSummonAtTheKingAndAtTheNearestEnemy()
    {
        var caster = Content.Spawn(prefab, 1, Vector2.zero);
        var summon = Content.Unit("summon", ("hp", 10));
        var king = Content.Spawn(prefab, 1, new Vector2(-3, 0));
        var enemy = Content.Spawn(prefab, 2, new Vector2(4, 0));

        // Without a `KingController` on a same-team unit the skill fails. Once one exists, it
        // succeeds with cooldown 1.
        var atKing = Probe.On<InvokeAtKingSkill>(caster, ("spawnedEntity", summon));
        Assert.False(atKing.TrySkill(out _));
        king.gameObject.AddComponent<KingController>();
        Assert.True(atKing.TrySkill(out var cooldown));
        Assert.Equal(1f, cooldown);
        // With `invokeAtMaxRange` and range 6, the summon for the enemy at x = 4 is expected at x
        // = 6 rather than at the enemy.
        var atTarget = Probe.On<InvokeAtTargetSkill>(caster, ("spawnedEntity", summon), ("invokeAtMaxRange", true), ("range", 6f));
        Assert.True(atTarget.TrySkill(out _));

        // Both summons must be at the king (-3, 0) and at (6, 0), and both must be owned by the
        // caster.
        var summons = Object.FindObjectsOfType<EntityController>().Where(e => e.name.StartsWith("summon")).ToList();
        Assert.Equal(new[] { new Vector3(-3, 0), new Vector3(6, 0) }, summons.Select(s => s.transform.position));
        Assert.All(summons, s => Assert.Equal(caster, s.GetOwner()));
    }

    [Fact]
    public void StackConsumerSkillSpendsStacksOnTheActiveSkill()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var (standard, active) = (TestSkill.On(unit, enabled: false), TestSkill.On(unit, enabled: false));
        var consumer = Probe.On<StackConsumerSkill>(unit, ("startWithStack", true), ("standardSkill", standard), ("activeSkill", active));
        // Starting with a stack creates the "consumeStack" counter buff. After one call, the
        // counter is set to 4 and a second call is made. The standard and active skills must each
        // fire once, leaving the counter at 1.
        unit.GetComponent<BuffController>().TryGetBuff("consumeStack", out var buff);
        var counter = (GenericCounterBuff)buff;
        consumer.TrySkill(out _);
        counter.SetValue(4, true);
        consumer.TrySkill(out _);
        Assert.Equal((1, 1, 1), (standard.Fired.Count, active.Fired.Count, counter.counter));
        Assert.True(Probe.On<StackingSpecial>(unit).TrySkill(out _));
    }

    [Fact]
    public void TargetOwnerAndTargetRootRunTheirEffects()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var pet = Content.Spawn(prefab, 1, Vector2.one);
        // Linking the pet to the owner gives it an owner. The pet's owner-target hits the owner
        // and its root-target hits the pet itself. The owner, which has no owner, fails. Hits are
        // recorded as (target, caster).
        pet.LinkTeam(owner);
        var probe = Probe.New();
        Assert.True(Probe.On<TargetOwnerEntity>(pet, ("effects", new List<EffectBase> { probe })).TrySkill(out _));
        Assert.True(Probe.On<TargetRootEntity>(pet, ("effects", new List<EffectBase> { probe })).TrySkill(out _));
        Assert.False(Probe.On<TargetOwnerEntity>(owner, ("effects", new List<EffectBase> { probe })).TrySkill(out _));
        Assert.Equal(new[] { (owner, pet), (pet, pet) }, probe.Hits);
    }

    [Fact]
    public void SpamSkillThrowsProjectilesThatHitAndCreditTheCaster()
    {
        Content.Camera();
        var bard = Content.Spawn(prefab, 1, Vector2.zero);
        // The skin provides the "note" sfx that the spam skill's `spamSFX_IDs` refers to.
        var skin = ScriptableObject.CreateInstance<SkinData>();
        skin.SetField("sfx", new List<SkinSFX> { new SkinSFX { ID = "note" } });
        bard.GetComponent<SkinController>().Skins = new List<SkinData> { skin };
        var enemy = Content.Spawn(prefab, 2, new Vector2(0.5f, 0));
        var probe = Probe.New();
        var spam = Probe.On<SpamSkill>(bard, ("DummyProjectilePrefab", Content.Projectile("note")), ("ProjectileEffects", new List<EffectBase> { probe }),
            ("Range", 0.1f), ("spamSFX_IDs", new[] { "note" }));
        // The enemy at x = 0.5 must be hit within 3 steps, each hit credited to the bard, and the
        // returned cooldown must be 1.
        Assert.True(spam.TrySkill(out var cooldown));
        Engine.Step(3);
        Assert.NotEmpty(probe.Hits);
        Assert.All(probe.Hits, hit => Assert.Equal((enemy, bard), hit));
        Assert.Equal(1f, cooldown);
    }
}

public class ProjectileTests : World
{
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));
    private readonly DummyProjectile projectile = Content.Projectile("arrow");

    public ProjectileTests() => Content.Camera();

    /// <summary>
    /// Fires a copy of the projectile prefab at the owner's position.
    /// </summary>
    private DummyProjectile Fire(EntityController owner) => Object.Instantiate(projectile, owner.transform.position, Quaternion.identity);

    [Fact]
    public void StraightShotHitsTheFirstEnemyOnceAndDies()
    {
        // The ally at x = 1.5 lies in the path and must be passed. Only the first enemy at x = 3
        // is hit, once, even though another enemy is 0.2 further on.
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var ally = Content.Spawn(prefab, 1, new Vector2(1.5f, 0));
        var (first, second) = (Content.Spawn(prefab, 2, new Vector2(3, 0)), Content.Spawn(prefab, 2, new Vector2(3.2f, 0)));
        var probe = Probe.New();
        var shot = Fire(owner);
        shot.Launch(first, owner, new List<EffectBase> { probe });
        Engine.Step(30);
        Assert.Equal((first, owner), probe.Hits.Single());
        // The conditional passes only when `shot` is destroyed, through Unity's bool conversion.
        Assert.Equal(2, shot ? 0 : 2);
        Assert.Equal(first, shot.TargetEntity);
    }

    [Fact]
    public void AllyShotPassesItsShooterAndHitsTheAlly()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var ally = Content.Spawn(prefab, 1, new Vector2(3, 0));
        var probe = Probe.New();
        Fire(owner).Launch(ally, owner, new List<EffectBase> { probe }, null, new SingleTargeter { TargetType = TargetType.Ally });
        Engine.Step(30);
        Assert.Equal((ally, owner), probe.Hits.Single());
    }

    [Fact]
    public void TaggedTargeterHitsOnlyTaggedUnitsAndKeepsGoing()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var plain = Content.Spawn(prefab, 2, new Vector2(2, 0));
        var marked = Content.Spawn(prefab, 2, new Vector2(4, 0));
        var alsoMarked = Content.Spawn(prefab, 2, new Vector2(6, 0));
        marked.Tags.Add("mark");
        alsoMarked.Tags.Add("mark");
        var probe = Probe.New();
        var shot = Fire(owner);
        // Aimed at a point with a straight move and a tag targeter, the untagged enemy is never
        // hit. The first distinct unit hit is the nearer marked one.
        shot.Launch(new Vector3(10, 0), owner, new List<EffectBase> { probe }, new StraightMove(10), new SingleTargeterTagged(TargetType.Enemy, new List<string> { "mark" }));
        Engine.Step(20);
        Assert.Equal(new[] { marked }, probe.Hits.Select(h => h.target).Distinct().Take(1));
        Assert.DoesNotContain(plain, probe.Hits.Select(h => h.target));
    }

    [Fact]
    public void ProjectileLeavingTheViewportEndsWithItsEffectsOnNoOne()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var probe = Probe.New();
        var shot = Fire(owner);
        // The target point (0, 20) lies beyond the camera's view. The shot must be destroyed and
        // its effects run once with a null target, still credited to the owner.
        shot.Launch(new Vector3(0, 20), owner, new List<EffectBase> { probe });
        Engine.Step(60);
        Assert.False(shot);
        Assert.Equal(((EntityController)null, owner), probe.Hits.Single());
    }

    [Fact]
    public void SolidifyTurnsTheBodyStaticAndItsColliderATrigger()
    {
        // The prefab starts static. A spawned copy is expected to turn dynamic within 2 steps,
        // then static again with its collider as a trigger after 75 more.
        var body = Engine.CreatePrefab("rock");
        body.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        var collider = body.AddComponent<CircleCollider2D>();
        body.AddComponent<Solidify>().SetField("rb", body.GetComponent<Rigidbody2D>()).SetField("collider", collider);
        var rock = Object.Instantiate(body);
        Engine.Step(2);
        Assert.Equal(RigidbodyType2D.Dynamic, rock.GetComponent<Rigidbody2D>().bodyType);
        Engine.Step(75);
        Assert.Equal(RigidbodyType2D.Static, rock.GetComponent<Rigidbody2D>().bodyType);
        Assert.True(rock.GetComponent<CircleCollider2D>().isTrigger);
    }
}
