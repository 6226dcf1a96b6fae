/*
 * Runs hero kit parts in the duel arena and the party: a cleric revive, a spoon that splits big
 * hits and heals them back, a partner skill and mutation tooltips. Arena builds the spawners and
 * fills the player's cards. Each test then puts kit prefabs under roster heroes before anything is
 * spawned.
 */
using System.Collections.Generic;
using System.Linq;
using FM.FloatingText;
using UnityEngine;
using Xunit;

public class KitDuelTests : World
{
    /// <summary>
    /// Heroes from TitleScene, kept so tests can attach kit parts to a hero by ID or index.
    /// </summary>
    private List<HeroDataRework> roster;

    /// <summary>The duel arena's spawners with the player's party cards, the hub asleep so no round starts.</summary>
    private DuelSpawner Arena(params string[] party)
    {
        (roster, _) = TitleScene();
        // Every hero's duel prefab is set from Loopless applied to its own EntityController before
        // any spawner reads it.
        foreach (var hero in roster) hero.DuelPrefab = Loopless(hero.GetComponent<EntityController>());
        DuelProgressManager.SetGameMode(true);
        Content.Build<CombatSpawner>("CombatSpawner");
        var player = Content.Build<DuelSpawner>("Player");
        var enemy = Content.Build<DuelSpawner>("Enemy", s => s.SetField("team", 2));
        Content.Build<DuelSpawnerHub>("Hub", h => h.SetField("playerSpawner", player).SetField("enemySpawner", enemy).enabled = false);
        for (int i = 0; i < party.Length; i++)
            DuelPartyData.Instance.PlayerHeroes[i] = party[i] == null ? null : new DuelHeroCard { ID = party[i], Level = 1 };
        return player;
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ClericRevivesAFallenAllyOnceAfterItsCastOnItsOwnSide(bool player)
    {
        Arena("cleric", "warrior");
        // For the enemy case both sides share the same card list, so the cleric and the warrior
        // spawn on the enemy side too.
        if (!player) DuelPartyData.Instance.EnemyHeroes = DuelPartyData.Instance.PlayerHeroes;
        var spawner = DuelSpawnerHub.GetDuelSpawner(player);
        var cleric = roster.Single(h => h.ID == "cleric").gameObject;
        // The revive part gets a resDelay of 1 and sits, with a casting bar, under the cleric
        // hero.
        Engine.CreatePrefab("revive").AddComponent<DuelClericRevive>().SetField("resDelay", 1f).transform.SetParent(cleric.transform, false);
        Engine.CreatePrefab("bar").AddComponent<CastingBar>().transform.SetParent(cleric.transform, false);
        Content.Build<FMFloatingTextSpawner>("Floating Text");
        Content.Build<DuelClericReviveAuxiliar>("Dead Heroes");
        Content.Build<DuelClericReviveAuxiliar>("Second Dead Heroes");
        spawner.Spawn();
        Engine.Step();

        // Slot 1 holds the warrior; it is still gone 40 steps after dying and back 20 steps later,
        // between 1.2 and 1.3 units from the cleric in slot 0.
        spawner.GetSpawnedHeroAtPosition(1).GetComponent<Health>().Die();
        Engine.Step(40);
        Assert.False(spawner.GetSpawnedHeroAtPosition(1));
        Engine.Step(20);
        var revived = spawner.GetSpawnedHeroAtPosition(1);
        Assert.True(revived);
        Assert.InRange(Vector2.Distance(revived.transform.position, spawner.GetSpawnedHeroAtPosition(0).transform.position), 1.2f, 1.3f);
        // A second death is not revived even after 100 steps, and no step may throw.
        revived.GetComponent<Health>().Die();
        Engine.Step(100);
        Assert.False(spawner.GetSpawnedHeroAtPosition(1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpoonHalvesBigHitsOnAHolderSharesThemAndHealsOverTime()
    {
        var spawner = Arena("warrior", "archer", "mage");
        var spoon = Engine.CreatePrefab("spoon");
        spoon.AddComponent<CooldownLegoSkill>().SetField("cooldown", 5f);
        var plugin = Engine.CreatePrefab("cooldown icon").AddComponent<CooldownIndicatorBuffPluggin>();
        // The prefab is set up once with a damage threshold of 20, cloned under the warrior and
        // the archer, then destroyed so only the clones remain.
        spoon.AddComponent<VessDirtySpoon>().SetField("externalCooldown", spoon.GetComponent<CooldownLegoSkill>()).SetField("cooldownPlugin", plugin).SetField("minDamageThreshold", 20f);
        foreach (var id in new[] { "warrior", "archer" })
            Object.Instantiate(spoon).transform.SetParent(roster.Single(h => h.ID == id).transform, false);
        Object.DestroyImmediate(spoon);
        spawner.Spawn();
        Engine.Step(2);
        var (warrior, archer, mage) = (spawner.GetSpawnedHeroAtPosition(0).GetComponent<Health>(), spawner.GetSpawnedHeroAtPosition(1).GetComponent<Health>(), spawner.GetSpawnedHeroAtPosition(2).GetComponent<Health>());

        warrior.TakeDamage(new DamagePayload(100, null));
        mage.TakeDamage(new DamagePayload(100, null));
        // After two 100-point hits, the warrior, a holder, is expected to be 48 below its 375. The
        // archer and the mage, who holds none, each end 50 below. After 160 steps all three are
        // back to full.
        Assert.Equal((375f - 48f, 240f - 50f, 225f - 50f), (warrior.CurrentHealth, archer.CurrentHealth, mage.CurrentHealth));
        Engine.Step(160);
        Assert.Equal((375f, 240f, 225f), (warrior.CurrentHealth, archer.CurrentHealth, mage.CurrentHealth));
    }

    [Fact]
    public void SpoonHoldersThatThePartySpawnsShareOneHook()
    {
        (roster, _) = TitleScene();
        var plugin = Engine.CreatePrefab("cooldown icon").AddComponent<CooldownIndicatorBuffPluggin>();
        foreach (var hero in new[] { roster[1], roster[2] })
        {
            var spoon = Engine.CreatePrefab("spoon");
            // Both spoons share one cooldown icon plugin and no threshold is set on them.
            spoon.AddComponent<VessDirtySpoon>().SetField("externalCooldown", spoon.AddComponent<CooldownLegoSkill>()).SetField("cooldownPlugin", plugin);
            spoon.transform.SetParent(hero.transform, false);
        }
        // A king is spawned first; PartyController then spawns the two holders from HeroesRework,
        // with empty slots given as null.
        Content.Spawn(roster[0].GetComponent<EntityController>(), 1, Vector2.zero).gameObject.AddComponent<KingController>();
        PartyData.Instance.HeroesRework = new List<HeroDataRework> { roster[1], roster[2], null, null };
        Content.Build<PartyController>("Party");
        Engine.Step();
        var (warrior, archer) = (PartyController.Instance.PartyPairingList[0].Item3.GetComponent<Health>(), PartyController.Instance.PartyPairingList[1].Item3.GetComponent<Health>());
        warrior.TakeDamage(new DamagePayload(100, null));
        // One hit on the warrior costs it 48 and the archer 50, so holders spawned by the party
        // share damage as well.
        Assert.Equal((250f - 48f, 160f - 50f), (warrior.CurrentHealth, archer.CurrentHealth));
    }

    [Fact]
    public void PartnerSkillTargetsTheOppositeSlotOrTheKing()
    {
        var spawner = Arena("warrior", "archer", "mage");
        foreach (var hero in roster)
            Engine.CreatePrefab("partner").AddComponent<TargetPartyInverseSkill>().SetField("effects", new List<EffectBase> { Probe.New() }).transform.SetParent(hero.transform, false);
        spawner.Spawn();
        Engine.Step();
        EntityController Partner(int slot) => spawner.GetSpawnedHeroAtPosition(slot).GetComponentInChildren<TargetPartyInverseSkill>().GetPartner();
        // With three heroes, slots 0 and 2 target each other and the middle slot gets no partner.
        Assert.Equal((spawner.GetSpawnedHeroAtPosition(2), spawner.GetSpawnedHeroAtPosition(0), (EntityController)null), (Partner(0), Partner(2), Partner(1)));

        DuelProgressManager.SetGameMode(false);
        var king = Content.Spawn(roster[0].GetComponent<EntityController>(), 1, Vector2.zero);
        king.gameObject.AddComponent<KingController>();
        var knight = Content.Spawn(roster[1].GetComponent<EntityController>(), 1, Vector2.zero);
        // Outside duel mode, a unit at party data position 4 is expected to target the king.
        knight.DefinePartyDataPosition(4);
        Engine.Step();
        Assert.Equal(king, knight.GetComponentInChildren<TargetPartyInverseSkill>().GetPartner());
    }

    [Fact]
    public void MutationTooltipPresetsFollowTheMutationAndZone()
    {
        (roster, _) = TitleScene();
        var zone = ScriptableObject.CreateInstance<ZoneData>();
        zone.zoneId = ZoneId.Deep;
        Content.Build<CombatManager>("combat", c => c.Zone = zone);
        // Presets 0 to 4 form the zone mutation list, 5 is the default, 6 the frog and 7 the zone
        // duel entry; the Deep zone is expected to pick preset 2.
        var presets = Enumerable.Range(0, 8).Select(i => new GameObject("preset " + i).AddComponent<TooltipPreset>()).ToList();
        var column = new GameObject("column").AddComponent<TooltipColumnSetup>();
        var pet = roster[4];
        var attributes = pet.GetComponent<AttributeController>();
        Probe.On<MutationSwapTooltips>(pet, ("heroData", pet), ("attributeController", attributes), ("tooltipColumnSetup", column),
            ("tooltipZoneMutations", presets.Take(5).ToList()), ("tooltipDefault", new List<TooltipPreset> { presets[5] }), ("tooltipFrog", new List<TooltipPreset> { presets[6] }), ("tooltipZoneDuel", presets[7]));
        Engine.Step();
        Assert.Equal(new[] { presets[5], presets[2] }, column.Presets);
        // Setting KrasisMutation to 3 swaps the default preset for the frog one while the zone
        // preset stays.
        attributes.SetAttribute("KrasisMutation", new AttributeValue(3));
        Assert.Equal(new[] { presets[6], presets[2] }, column.Presets);

        DuelProgressManager.SetGameMode(true);
        // In duel mode a click rebuilds the column as frog, zone duel and preset 1.
        pet.OnPointerClick(null);
        Assert.Equal(new[] { presets[6], presets[7], presets[1] }, column.Presets);
    }
}
