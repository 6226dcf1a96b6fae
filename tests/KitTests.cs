/*
 * Tests single kit parts on units from a prefab with hp 100, ad 8 and ap 4: corner spawns, saber
 * summons and boost, the scavenger, turtle shell, hoplite buff, trap, katana mode and a mutation
 * pet. Each test spawns units and attaches parts with Probe.On. It then steps the engine and
 * checks positions, teams, health or attribute values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;
using Xunit;

public class KitTests : World
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test gets its own prefab from this
    /// initializer.
    /// </summary>
    private readonly EntityController prefab = Loopless(Content.Unit("unit", ("hp", 100), ("ad", 8), ("ap", 4)));

    [Fact]
    public void ChampionCornersSpawnAtTheFourScreenCornersOnItsTeam()
    {
        Content.Build<CombatSpawner>("spawner");
        var champ = Content.Spawn(prefab, 2, Vector2.zero);
        var corner = Content.Unit("corner");
        Probe.On<ChampCornerManager>(champ, ("cornerPrefab", corner), ("cornerVisuals", Engine.CreatePrefab("visuals")));
        // Two managers are attached, yet four corners are expected, at (±8, ±4.5) in this order
        // and on the champion's team 2.
        Probe.On<ChampCornerManager>(champ, ("cornerPrefab", corner), ("cornerVisuals", Engine.CreatePrefab("visuals")));
        Engine.Step(2);
        var corners = Object.FindObjectsOfType<EntityController>().Where(e => e.name.StartsWith("corner")).ToList();
        Assert.Equal(new[] { (8f, 4.5f), (-8f, 4.5f), (8f, -4.5f), (-8f, -4.5f) }, corners.Select(c => (c.transform.position.x, c.transform.position.y)));
        Assert.All(corners, c => Assert.Equal(2, c.Team));
    }

    [Fact]
    public void SaberSummonsAppearAroundEnemiesOrTheCasterOnItsTeam()
    {
        var saber = Content.Spawn(prefab, 1, Vector2.zero);
        var enemy = Content.Spawn(prefab, 2, new Vector2(4, 0));
        var summon = Content.Unit("summon");
        var fx = Engine.CreatePrefab("fx").AddComponent<SpriteRenderer>().gameObject.AddComponent<FadeAndDie>();
        var invoke = Probe.Make<InvokeAtTargetEffect>(("spawnedEntity", summon));
        // The ranged and the melee skill each have a summonCount of 2 and share one invoke effect,
        // which gives the four summons counted below.
        Probe.On<SaberRangedSummon>(saber, ("spawnFX", fx), ("inokeEffect", invoke), ("summonCount", 2)).TrySkill(out _);
        Probe.On<SaberMeleeSummon>(saber, ("spawnFX", fx), ("inokeEffect", invoke), ("summonCount", 2)).TrySkill(out _);
        Engine.Step(40);
        var summons = Object.FindObjectsOfType<EntityController>().Where(e => e.name.StartsWith("summon")).ToList();
        Assert.Equal(4, summons.Count);
        Assert.All(summons, s => Assert.Equal((1, saber), (s.Team, s.GetOwner())));
        // Every summon is owned by the saber on team 1 and lies within 1.3 units of either the
        // saber or the enemy.
        Assert.All(summons, s => Assert.True(Mathf.Min(Vector2.Distance(s.transform.position, saber.transform.position), Vector2.Distance(s.transform.position, enemy.transform.position)) < 1.3f));
    }

    [Fact]
    public void SaberBoostScalesWithTheSaberPetsNearby()
    {
        var saber = Content.Spawn(prefab, 1, Vector2.zero);
        saber.Tags.Add("hero");
        Probe.On<SaberStatBoost>(saber, ("baseCount", 1));
        Probe.On<SaberStatBoost>(saber, ("baseCount", 2));
        var pet = Content.Spawn(prefab, 1, Vector2.one);
        // With the pet nearby, ap is 4 above its base 4; once the pet is destroyed and 12 more
        // steps pass, the bonus is 3.
        Engine.Step(12);
        Assert.Equal(4f + 4f, saber.GetComponent<AttributeController>().GetAttribute("ap").Value);
        Object.Destroy(pet.gameObject);
        Engine.Step(12);
        Assert.Equal(4f + 3f, saber.GetComponent<AttributeController>().GetAttribute("ap").Value);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ScavengerConvertsStacksAndTakesFallenAlliesStats(bool duel)
    {
        DuelProgressManager.SetGameMode(duel);
        Content.Build<CombatSpawner>("spawner");
        Content.Build<DeathTriggerManager>("deaths");
        var saved = Content.Hero("scav", "Scavenger", ("ad", 1));
        var scavenger = Content.Spawn(prefab, 1, Vector2.zero);
        // The scavenger is linked to saved hero data with ad 1 and may save, so the end-of-combat
        // result is written back there too.
        scavenger.gameObject.AddComponent<HeroDataRef>().HeroData = saved;
        scavenger.GetComponent<HeroDataRef>().CanSaveData = true;
        Probe.On<ScavangerConverter>(scavenger, ("gainedAttValue", new AttributeValue(1, 0)));
        var ally = Content.Spawn(prefab, 1, Vector2.one);
        ally.Tags.Add("hero");
        Engine.Step();
        var attributes = scavenger.GetComponent<AttributeController>();
        attributes.AddAttributeValue("scavangeStack", 7);
        ally.GetComponent<Health>().Die();
        // In both game modes, the seven stacks become two once the ally dies and combat ends. Ad
        // and ap rise 3 and 2 over the prefab's 8 and 4. The saved data ends with ad 2 and two
        // stacks.
        CombatSpawner.Instance.OnCombatEnd();

        Assert.Equal(2f, attributes.GetAttribute("scavangeStack").Flat);
        Assert.Equal((8f + 1 + 2, 4f + 1 + 1), (attributes.GetAttribute("ad").Value, attributes.GetAttribute("ap").Value));
        Assert.Equal((2f, 2f), (saved.GetComponent<AttributeController>().GetAttribute("ad").Value, saved.GetComponent<AttributeController>().GetAttribute("scavangeStack").Flat));
    }

    [Fact]
    public void TurtleShellReducesDamageForItsDurationOnTopOfThePassive()
    {
        var turtle = Content.Spawn(prefab, 1, Vector2.zero);
        turtle.GetComponent<AttributeController>().AddAttributeValue("armor", 2);
        var (original, shell) = (new GameObject("walk"), new GameObject("shell"));
        var skill = Probe.On<TurtleTransform>(turtle, ("originalMove", original), ("turtleMove", shell), ("duration", 1f), ("blockLingerDuration", 0.5f));
        var health = turtle.GetComponent<Health>();
        // With 2 armor a 12-point hit costs 8; under the shell it costs 5, and after 80 steps the
        // shell has ended and a hit costs 8 again.
        health.TakeDamage(new DamagePayload(12, null));
        Assert.Equal(92f, health.CurrentHealth);
        skill.TrySkill(out _);
        health.TakeDamage(new DamagePayload(12, null));
        // The shell swaps the active movement object from walk to shell, and walk is active again
        // once the duration ends.
        Assert.Equal((87f, false, true), (health.CurrentHealth, original.activeSelf, shell.activeSelf));
        Engine.Step(80);
        health.TakeDamage(new DamagePayload(12, null));
        Assert.Equal((79f, true), (health.CurrentHealth, original.activeSelf));

        Probe.On<TurtleTooltip>(turtle);
        // With TurtleTooltip attached, a cdr multiplier of 30 appears as a turtleHaste flat value
        // of 30.
        turtle.GetComponent<AttributeController>().AddAttributeValue("cdr", new AttributeValue(0, 30));
        Assert.Equal(30f, turtle.GetComponent<AttributeController>().GetAttribute("turtleHaste").Flat);
    }

    [Fact]
    public void HopliteBuffGivesThreeUsesAndGoesWhenSpent()
    {
        var hoplite = Content.Spawn(prefab, 1, Vector2.zero);
        var attack = TestSkill.On(hoplite, enabled: false);
        var status = Probe.On<HopliteLimitedStatus>(hoplite, ("consumingSkill", attack));
        Engine.Step();
        var attributes = hoplite.GetComponent<AttributeController>();
        status.TrySkill(out _);
        attack.TrySkill(out _);
        status.TrySkill(out _);
        // Recasting the status after one attack leaves a hopliteCDR flat value of -0.25; three
        // further attacks bring it to 0 and remove the buff.
        Assert.Equal(-0.25f, attributes.GetAttribute("hopliteCDR").Flat);
        for (int i = 0; i < 3; i++) attack.TrySkill(out _);
        Assert.Equal(0f, attributes.GetAttribute("hopliteCDR").Flat);
        Assert.False(hoplite.GetComponent<BuffController>().TryGetBuff("hopliteCDR", out _));
    }

    [Fact]
    public void TrapArmsAfterASecondAndGoesWhenItFiresAndKatanaTakesItsStats()
    {
        var owner = Content.Spawn(prefab, 1, Vector2.zero);
        owner.GetComponent<AttributeController>().SetLevel(2);
        var fire = TestSkill.On(owner, enabled: false);
        var image = new GameObject("trap image").AddComponent<SpriteRenderer>();
        var armed = Sprite.Blank("armed");
        Probe.On<TrapActivation>(owner, ("skillTrigger", fire), ("trapObject", image.gameObject), ("trapImage", image), ("setUpImage", armed), ("lvl3Color", Color.red));
        // After 30 steps the image is tinted red with no sprite; after 60 it shows the armed
        // sprite. Firing the trigger skill destroys it, which Unity's bool conversion reports as
        // false.
        Engine.Step(30);
        Assert.Equal((Color.red, (Sprite)null), (image.color, image.sprite));
        Engine.Step(30);
        Assert.Equal(armed, image.sprite);
        fire.TrySkill(out _);
        Engine.Step();
        Assert.False(image);

        owner.GetComponent<GraphicsContainer>().WeaponSpriteRenderer = new GameObject("weapon").AddComponent<SpriteRenderer>();
        var katana = Sprite.Blank("katana");
        // The second value of each AttributeValue is read back as Mult, so dmg and cdr gain
        // multipliers of 20 and -10 while the weapon shows the katana sprite.
        Probe.On<KatanaMode>(owner, ("katanaSprite", katana), ("damageAttribute", new AttributeValue(0, 20)), ("cooldownAttribute", new AttributeValue(0, -10)));
        Engine.Step();
        Assert.Equal(katana, owner.GetComponent<GraphicsContainer>().WeaponSpriteRenderer.sprite);
        Assert.Equal((20f, -10f), (owner.GetComponent<AttributeController>().GetAttribute("dmg").Mult, owner.GetComponent<AttributeController>().GetAttribute("cdr").Mult));
    }

    [Fact]
    public void MutationPetTakesItsParentsLevelAndStatsAndTheMutationIsReported()
    {
        Content.Build<ItemManager>("items");
        Content.Build<AchievementManager>("achievements");
        var parent = Content.Spawn(prefab, 1, Vector2.zero);
        parent.GetComponent<AttributeController>().SetLevel(1);
        var tooltipOperator = parent.gameObject.AddComponent<TooltipAttributeOperator>();
        Probe.On<BiomancerAchievementController>(parent);
        var pet = Content.Spawn(Content.Unit("pet"), 1, Vector2.one);
        Probe.On<MutationAttributeOperator>(pet, ("parentAttributeController", parent.GetComponent<AttributeController>()));
        // The party item adds 1 ad; after two steps the pet is expected at level 1 with ad 5 + 1
        // and hp 100 + 20.
        ItemManager.Instance.RegisterPartyAttributeItem("ad", new AttributeValue(1, 0));
        tooltipOperator.EnterParty();
        Engine.Step(2);

        var stats = pet.GetComponent<AttributeController>();
        Assert.Equal((1, 5f + 1f, 100f + 20f), (stats.GetLevel(), stats.GetAttribute("ad").Value, stats.GetAttribute("hp").Value));
        parent.GetComponent<AttributeController>().SetAttribute("KrasisMutationZone", new AttributeValue(3));
        parent.GetComponent<AttributeController>().SetAttribute("KrasisMutation", new AttributeValue(2));
        // Setting the zone value 3 and then the mutation 2 reports the pair as "23" to the
        // achievement manager.
        Assert.Contains("23", AchievementManager.Instance.KaijuCombinationsFound);
    }
}
