/*
 * Runs combat effects, health, effect blocks, buffs and fading through short scenarios, then
 * checks health, attribute values or how often recording probes were hit. Most tests spawn units
 * from a shared prefab with Content, build effects with Probe.Make or attach them to an object
 * with Probe.On, and activate them with a target and an owner. Engine.Step advances frames between
 * assertions so cooldowns, durations, decays and destruction can take effect. Probe hits are read
 * as pairs of target and owner. Every test class derives from World.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DamageTests : World
{
    /// <summary>
    /// Every unit spawned in this class starts at 100 hp, so the health assertions below count down
    /// from 100.
    /// </summary>
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));

    [Fact]
    public void DistanceDamageFallsOffWithDistanceAndArmorReducesIt()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        owner.GetComponent<AttributeController>().AddAttributeValue("ap", 20);
        var near = Content.Spawn(prefab, 2, new Vector2(1, 0));
        var half = Content.Spawn(prefab, 2, new Vector2(4.25f, 0));
        half.GetComponent<AttributeController>().AddAttributeValue("armor", 5);
        var effect = Probe.Make<DamageDistanceEffect>();
        effect.LoadAttributes(owner.GetComponent<AttributeController>());

        effect.Activate(near, owner);
        effect.Activate(half, owner);

        // The target 1 away loses 80, and the one 4.25 away with 5 armor loses 45, so both
        // distance and armor cut the damage.
        Assert.Equal(20f, near.GetComponent<Health>().CurrentHealth);
        Assert.Equal(55f, half.GetComponent<Health>().CurrentHealth);

        // A handicapped owner's ap (20, -30 %) scales by its value, 14: 10 + 7 + 30 + 21 = 68.
        owner.GetComponent<AttributeController>().AddAttributeValue("ap", new AttributeValue(0, -30));
        // Attributes are loaded again after the change, so the next hit uses the lowered ap.
        effect.LoadAttributes(owner.GetComponent<AttributeController>());
        var target = Content.Spawn(prefab, 2, new Vector2(1, 0));
        effect.Activate(target, owner);
        Assert.Equal(32f, target.GetComponent<Health>().CurrentHealth);
    }

    [Fact]
    public void FrostbiteHitBreaksActiveFrostbiteOnceThenHitsLess()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        owner.GetComponent<AttributeController>().SetLevel(3);
        var target = Content.Spawn(prefab, 2, Vector2.one);
        var effect = Probe.Make<DamageFrostbiteEffect>(("damage", 10f), ("damagePerLevel", 2f));
        effect.LoadAttributes(owner.GetComponent<AttributeController>());
        var health = target.GetComponent<Health>();

        // The first hit takes 16, which matches 10 plus 2 for each of the owner's 3 levels.
        effect.Activate(target, owner);
        Assert.Equal(84f, health.CurrentHealth);
        // With frostbite on the target, the next hit takes 40 and the one after it only 20, so the
        // stronger hit happens once.
        target.GetComponent<BuffController>().ReceiveBuff(new FrostbiteBuff());
        effect.Activate(target, owner);
        Assert.Equal(44f, health.CurrentHealth);
        effect.Activate(target, owner);
        Assert.Equal(24f, health.CurrentHealth);
    }

    [Fact]
    public void ModifiersRunInPriorityOrderAndOnlyLethalHitsKill()
    {
        var target = Content.Spawn(prefab, 2, Vector2.zero);
        var health = target.GetComponent<Health>();
        var changes = new List<float>();
        Health died = null;
        health.OnChangedEvent += changes.Add;
        health.OnDiedEvent += h => died = h;
        health.OnBeforeDamageDealt += (2, p => { p.Value += 10; return p; });
        health.OnBeforeDamageDealt += (1, p => { p.Value *= 2; return p; });

        // Modifiers are (priority, function) pairs. The 10-point hit costs 30, so priority 1 runs
        // first: 10 × 2 + 10 = 30, not (10 + 10) × 2 = 40.
        health.TakeDamage(new DamagePayload(10, null));
        Assert.Equal(70f, health.CurrentHealth);
        // A non-lethal 100 grows to 210 but stops health at 0 without killing.
        health.TakeDamage(new DamagePayload(100, null) { IsLethal = false });
        Assert.Equal((0f, false), (health.CurrentHealth, health.IsDead));

        Probe.Make<PercentageHealEffect>().Activate(target, null);
        Assert.Equal(20f, health.CurrentHealth);
        // Changed events record the health actually lost, capped at the 70 that was left rather
        // than 210. Healing is recorded as a negative number, here from 0 up to 20.
        Assert.Equal(new[] { 30f, 70f, -20f }, changes);

        // A normal hit is lethal: 20 × 2 + 10 = 50 against 20 health raises the died event with
        // this Health.
        health.TakeDamage(new DamagePayload(20, null));
        Assert.Same(health, died);
        // Destruction waits for the next step. Assert.False relies on the object-to-bool check,
        // which is false once the object is destroyed.
        Engine.Step();
        Assert.False(target);
    }
}

public class EffectBlockTests : World
{
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100));

    [Fact]
    public void CapStopsAfterItsLimitAndReloadsAfterTheCooldown()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var probe = Probe.New();
        var cap = Probe.Make<ActivationsCapEffect>(("capLimit", 2), ("cooldown", 1f), ("effects", new List<EffectBase> { probe }));
        // Three activations with a limit of 2 give two hits. The 51 steps outlast the 1 s
        // cooldown, so the next activation hits again.
        for (int i = 0; i < 3; i++) cap.Activate(owner, owner);
        Assert.Equal(2, probe.Hits.Count);
        Engine.Step(51);
        cap.Activate(owner, owner);
        Assert.Equal(3, probe.Hits.Count);
    }

    [Fact]
    public void ComboCyclesItsEffects()
    {
        var (first, second) = (Probe.New(), Probe.New());
        var combo = Probe.Make<ComboEffect>(("effects", new List<EffectBase> { first, second }));
        // Null target and owner are enough here. Three activations go first, second, first, which
        // gives counts of 2 and 1.
        for (int i = 0; i < 3; i++) combo.Activate(null, null);
        Assert.Equal((2, 1), (first.Hits.Count, second.Hits.Count));
    }

    [Fact]
    public void ConditionOnABuffPicksTheTrueOrFalseList()
    {
        var target = Content.Spawn(prefab, 2, Vector2.zero);
        var (yes, no) = (Probe.New(), Probe.New());
        var effect = Probe.Make<BuffConditionalEffect>(("buffId", BuffId.SigilReduction), ("effectsConditionTrue", new List<EffectBase> { yes }), ("effectsConditionFalse", new List<EffectBase> { no }));
        // The first call finds no SigilReduction buff and runs the false list. After a buff with
        // that id is received, the true list runs.
        effect.Activate(target, null);
        target.GetComponent<BuffController>().ReceiveBuff(new EmptyBuff("SigilReduction"));
        effect.Activate(target, null);
        Assert.Equal((1, 1), (yes.Hits.Count, no.Hits.Count));
    }

    [Fact]
    public void SplittersRouteByTeamOriginalTeamZoneAndGameMode()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var ally = Content.Spawn(prefab, 1, Vector2.one);
        var enemy = Content.Spawn(prefab, 2, Vector2.one);
        // The enemy is moved to team 1 while its original team stays 2, so OriginalTeamSplit still
        // sends it down its enemy list.
        enemy.SetTeam(1, false);
        var probes = Enumerable.Range(0, 8).Select(_ => Probe.New()).ToList();
        // L(i) wraps probe i in its own list, so each branch of each splitter is counted on its
        // own.
        List<EffectBase> L(int i) => new List<EffectBase> { probes[i] };

        Probe.On<SplitEffect>(owner, ("alliedEffects", L(0)), ("enemyEffects", L(1))).Activate(ally, owner);
        Probe.Make<OriginalTeamSplit>(("effectsTeamPlayer", L(2)), ("effectsTeamEnemy", L(3))).Activate(enemy, owner);
        var zone = ScriptableObject.CreateInstance<ZoneData>();
        zone.zoneId = ZoneId.Dreek;
        Content.Build<CombatManager>("Combat", c => c.Zone = zone);
        Probe.Make<SplitOnZone>(("dreekEffects", L(4)), ("elseEffects", L(5))).Activate(enemy, owner);
        DuelProgressManager.SetGameMode(true);
        Probe.Make<DuelEffectSplitter>(("normalEffects", L(6)), ("duelEffects", L(7))).Activate(enemy, owner);

        // Read the counts in pairs, one pair per splitter. The ally goes to the allied branch, the
        // team-switched enemy to its original enemy branch, the Dreek zone to the Dreek branch,
        // and duel mode to the duel branch.
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 0, 0, 1 }, probes.Select(p => p.Hits.Count));
    }

    [Fact]
    public void ChainLightningHopsOverEnemiesInRange()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var enemies = new[] { 5f, 6f, 7f, 20f }.Select(x => Content.Spawn(prefab, 2, new Vector2(x, 0))).ToList();
        // A unit of the owner's team sits between the first two enemies and is never among the
        // hits.
        Content.Spawn(prefab, 1, new Vector2(5.5f, 0.5f));
        var probe = Probe.New();
        var link = new GameObject("link").AddComponent<LinkFXEffect>();
        var chain = Probe.Make<ChainLightningEffect>(("jumps", 4), ("effects", new List<EffectBase> { probe }), ("linkFXEffect", link));
        chain.LoadAttributes(owner.GetComponent<AttributeController>());
        chain.Activate(enemies[0], owner);

        // With 4 jumps, only the enemies at x 5, 6 and 7 are hit, in that order, and the one at 20
        // is out of reach. The link ends with 4 points.
        Assert.Equal(enemies.Take(3), probe.Hits.Select(h => h.target));
        Assert.Equal(4, link.Points.Count);
    }

    [Fact]
    public void OnHitEffectsAreCopiedFromTheOwnerAndCreditTheOwner()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        var probe = Probe.New();
        var ownerHits = owner.gameObject.AddComponent<OnHitController>();
        ownerHits.AddEffect(probe);
        var summon = Content.Spawn(prefab, 1, Vector2.one);
        // The registerer gives the owner a second effect. The step runs before the summon's
        // controllers are built.
        Probe.On<OnHitRegisterer>(owner, ("effectList", new List<EffectBase> { Probe.New() }));
        Engine.Step();
        var summonHits = Content.Build<OnHitController>("hits", c => c.ownerOnHitController = ownerHits);
        summonHits.transform.SetParent(summon.transform);
        summon.gameObject.AddComponent<OnHitController>().CopyEffects(ownerHits, true);

        var point = Probe.Make<OnHitPointEffect>();
        // The loaded attributes sit on an object whose OnHitController links back to the owner's.
        // The probe's single hit then names the summon as target and the owner as owner.
        var attributes = Content.Build<AttributeController>("attributes", a => a.gameObject.AddComponent<OnHitController>().ownerOnHitController = ownerHits);
        point.LoadAttributes(attributes);
        point.Activate(summon, summon);

        // The child controller linked to the owner's ends with two effects. The probe fires
        // exactly once, not once per controller that holds it.
        Assert.Equal(2, summonHits.GetEffects().Count);
        Assert.Equal((summon, owner), probe.Hits.Single());
    }

    [Fact]
    public void OnlyHitOnceHitsEachTargetOncePerWaveAndTagsAreAddedOnce()
    {
        var spawner = Content.Build<CombatSpawner>("spawner");
        var target = Content.Spawn(prefab, 2, Vector2.zero);
        var probe = Probe.New();
        var once = Probe.Make<OnlyHitOnceEffect>(("effects", new List<EffectBase> { probe }));
        // A second activation on the same target in the same wave is ignored. OnEndWave on the
        // spawner clears that record, so the third activation hits.
        once.Activate(target, null);
        once.Activate(target, null);
        spawner.OnEndWave();
        once.Activate(target, null);
        Assert.Equal(2, probe.Hits.Count);

        var tagger = Probe.Make<RealTaggerEffect>();
        // Tagging the same target twice leaves a single dum tag.
        tagger.Activate(target, null);
        tagger.Activate(target, null);
        Assert.Equal(1, target.Tags.Count(t => t == "dum"));
    }
}

public class BuffTests : World
{
    /// <summary>
    /// Units here start with 10 ad, the base of the sums below.
    /// </summary>
    private readonly EntityController prefab = Content.Unit("unit", ("hp", 100), ("ad", 10));

    [Fact]
    public void TimedAttributeBuffsExpireAndPermanentOnesStay()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var buffs = unit.GetComponent<BuffController>();
        var attributes = unit.GetComponent<AttributeController>();
        buffs.ReceiveBuff(new GenericAttributeBuff { Id = "timed", AttributeKey = "ad", AttributeValue = new AttributeValue(5), Duration = 1f });
        buffs.ReceiveBuff(new GenericAttributeBuff { Id = "forever", AttributeKey = "ad", AttributeValue = new AttributeValue(2), Duration = -1f });
        // 17 = 10 + 5 from the timed buff + 2 from the permanent one.
        Assert.Equal(17f, attributes.GetAttribute("ad").Value);
        Engine.Step(40);
        // Receiving timed again swaps the +5 for +3. As the later checks show, it also restarts
        // the 1 s duration.
        buffs.ReceiveBuff(new GenericAttributeBuff { Id = "timed", AttributeKey = "ad", AttributeValue = new AttributeValue(3), Duration = 1f });
        Engine.Step(40);
        Assert.Equal(15f, attributes.GetAttribute("ad").Value);
        Engine.Step(20);
        // At 80 steps the total is 15 = 10 + 3 + 2. By 100 steps the renewed timed buff has
        // lapsed, leaving 10 + 2 = 12, and the controller no longer holds it.
        Assert.Equal(12f, attributes.GetAttribute("ad").Value);
        Assert.False(buffs.TryGetBuff("timed", out _));
    }

    [Fact]
    public void StackingBuffStopsAtMaxStacksThenDecaysOneStackAtATime()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var first = Probe.New();
        var gain = Probe.New();
        var max = Probe.New();
        var end = Probe.New();
        // The plugin is tied to rage, so activations of the calm effect below do not reach its
        // probes.
        Probe.On<StackingAttributePlugin>(unit, ("buffId", "rage"), ("effectsStacksFirst", new List<EffectBase> { first }), ("effectsStacksGain", new List<EffectBase> { gain }),
            ("effectsStacksMax", new List<EffectBase> { max }), ("effectsStacksEnd", new List<EffectBase> { end }));
        var effect = Probe.Make<StackingAttributeEffect>(("buffId", "rage"), ("maxStack", 3), ("duration", 1f), ("stackLossDelay", 0.5f));
        var attributes = unit.GetComponent<AttributeController>();

        var single = Probe.Make<StackingAttributeEffect>(("buffId", "calm"), ("attributeId", "ap"), ("maxStack", 1));
        for (int i = 0; i < 5; i++) effect.Activate(unit, unit);
        for (int i = 0; i < 3; i++) single.Activate(unit, unit);
        // Each stack adds 5 to the multiplier. Rage stops at 3 stacks (15) after five activations,
        // and calm stops at 1 stack (5) after three.
        Assert.Equal(15f, attributes.GetAttribute("dmg").Mult);
        Assert.Equal(5f, attributes.GetAttribute("ap").Mult);
        // Over the five rage activations, the first, gain and max lists each run once.
        Assert.Equal((1, 1, 1), (first.Hits.Count, gain.Hits.Count, max.Hits.Count));

        Engine.Step(100);
        // Stacks decay one at a time: one stack of 5 is gone after 100 steps and all of them after
        // 200. Only then does the end list run.
        Assert.Equal(10f, attributes.GetAttribute("dmg").Mult);
        Assert.Empty(end.Hits);
        Engine.Step(100);
        Assert.Equal(0f, attributes.GetAttribute("dmg").Mult);
        Assert.Single(end.Hits);
    }

    [Fact]
    public void CounterStacksAreRaisedReadAndConsumed()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var (gained, maxed, standard, active, read) = (Probe.New(), Probe.New(), Probe.New(), Probe.New(), Probe.New());
        // With no buffId given, the increaser works on the consumeStack buff, which is read back
        // below.
        var increaser = Probe.Make<StackIncreaserEffect>(("maxCounter", 3), ("stacksGain", new List<EffectBase> { gained }), ("stacksMax", new List<EffectBase> { maxed }));
        var reader = Probe.Make<StackReaderEffect>(("standardEffects", new List<EffectBase> { standard }), ("activeEffects", new List<EffectBase> { read }));
        var consumer = Probe.Make<StackConsumerEffect>(("standardEffects", new List<EffectBase> { standard }), ("activeEffects", new List<EffectBase> { active }));

        for (int i = 0; i < 4; i++) increaser.Activate(unit, unit);
        unit.GetComponent<BuffController>().TryGetBuff("consumeStack", out var buff);
        // Four increases stop the counter at 3, and the gain and max lists have each run once.
        Assert.Equal((3, 1, 1), (((GenericCounterBuff)buff).counter, gained.Hits.Count, maxed.Hits.Count));
        reader.Activate(unit, unit);
        consumer.Activate(unit, unit);
        consumer.Activate(unit, unit);
        // The reader runs its active list. Of the two consumes, one runs the active list and one
        // the standard list, which the reader shares. The counter drops from 3 to 1.
        Assert.Equal((1, 1, 1), (read.Hits.Count, active.Hits.Count, standard.Hits.Count));
        Assert.Equal(1, ((GenericCounterBuff)buff).counter);

        var single = Probe.Make<StackIncreaserEffect>(("buffId", "single"));
        for (int i = 0; i < 3; i++) single.Activate(unit, unit);
        // Three increases on single leave no buff with that id.
        Assert.False(unit.GetComponent<BuffController>().TryGetBuff("single", out _));
    }

    [Fact]
    public void BuffChangesRunTheirEffectLists()
    {
        var unit = Content.Spawn(prefab, 1, Vector2.zero);
        var (received, stacked, removed) = (Probe.New(), Probe.New(), Probe.New());
        Probe.On<CastOnBuffChange>(unit, ("buffId", "mark"), ("effectsReceive", new List<EffectBase> { received }), ("effectsStack", new List<EffectBase> { stacked }),
            ("effectsRemove", new List<EffectBase> { removed }));
        var buffs = unit.GetComponent<BuffController>();
        buffs.ReceiveBuff(new EmptyBuff("mark", null, 1f));
        buffs.ReceiveBuff(new EmptyBuff("mark", null, 1f));
        buffs.ReceiveBuff(new EmptyBuff("kept", null, 1f));
        buffs.ReceiveBuff(new EmptyBuff("kept"));
        // Two receives of mark run the receive and stack lists once each. After 60 steps its 1 s
        // duration is over and the remove list has run.
        Engine.Step(60);
        Assert.Equal((1, 1, 1), (received.Hits.Count, stacked.Hits.Count, removed.Hits.Count));
        // Kept was received again without a duration, so it outlasts the 1 s it was first given.
        Assert.True(buffs.TryGetBuff("kept", out _));
    }

    [Fact]
    public void GogglesFireOncePerGoggledSource()
    {
        var goggled = Content.Spawn(prefab, 1, Vector2.zero);
        var plain = Content.Spawn(prefab, 1, Vector2.zero);
        var target = Content.Spawn(prefab, 2, Vector2.one);
        // Only the goggled unit gets a GogglesController, as a child object.
        Content.Build<GogglesController>("goggles", g => g.transform.SetParent(goggled.transform, false));
        var probe = Probe.New();
        var giver = Probe.Make<GogglesBuffEffect>(("effects", new List<EffectBase> { probe }));
        giver.Activate(goggled, goggled);
        giver.Activate(plain, plain);

        for (int i = 0; i < 2; i++)
        {
            target.GetComponent<Health>().TakeDamage(new DamagePayload(1, goggled));
            target.GetComponent<Health>().TakeDamage(new DamagePayload(1, plain));
        }
        // Over two rounds of hits from both sources, the goggled source fires the probe once and
        // the plain source never does. The probe also receives the goggled unit's attributes.
        Assert.Equal((target, goggled), probe.Hits.Single());
        Assert.Same(goggled.GetComponent<AttributeController>(), probe.Loaded);
    }
}

public class FadeTests : World
{
    [Fact]
    public void FadeAndDieFadesThenDestroysOrKillsThroughHealth()
    {
        var sprite = Content.Build<SpriteRenderer>("sprite", s => s.gameObject.AddComponent<FadeAndDie>());
        var unit = Content.Spawn(Content.Unit("unit", ("hp", 10)), 1, Vector2.zero);
        unit.gameObject.AddComponent<FadeAndDie>();
        var spared = Content.Spawn(Content.Unit("spared", ("hp", 10)), 1, Vector2.zero);
        spared.gameObject.AddComponent<FadeAndDie>();
        Engine.Step();
        // Aborting after the first step keeps the spared unit alive through the whole fade.
        spared.GetComponent<FadeAndDie>().Abort();
        Engine.Step(37);
        Assert.InRange(sprite.color.a, 0.1f, 0.9f);
        Engine.Step(20);
        // At 58 steps the sprite's alpha has reached 0 and the sprite still exists, while the unit
        // is already gone. The sprite itself is destroyed by step 83.
        Assert.Equal(0f, sprite.color.a, 3);
        Assert.True(sprite);
        Assert.False(unit);
        Assert.True(spared);
        Engine.Step(25);
        Assert.False(sprite);
    }

    [Fact]
    public void FadeAndDieImageFadesAndIsDestroyedAtTheEnd()
    {
        var image = Content.Build<Image>("image", i => i.gameObject.AddComponent<FadeAndDieImage>());
        Engine.Step(38);
        // The image is partly faded at 38 steps and destroyed by 52.
        Assert.InRange(image.color.a, 0.1f, 0.9f);
        Engine.Step(14);
        Assert.False(image);
    }
}
