// The host's part for the duel rounds: the duel heroes' prefabs, the nanas and the combat scene, built as the engine would load them.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class DuelContent
{
    private static T Part<T>(GameObject prefab, string name) where T : Component
    {
        var go = Engine.CreatePrefab(name);
        go.transform.SetParent(prefab.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Fighting parts for a unit prefab: it walks to the nearest enemy, swings at every enemy in
    /// reach each second and, when ranged, throws projectiles at enemies in range.
    /// </summary>
    public static void Fighter(EntityController unit, bool ranged)
    {
        var prefab = unit.gameObject;
        Part<StandAloneMovement>(prefab, "Movement").SetField("stopRadius", ranged ? 4f : 1f);
        var damage = Part<DamageDistanceEffect>(prefab, "Damage");
        var area = Part<AoEEffect>(prefab, "Swing Area").SetField("radius", 1.5f).SetField("effects", new List<EffectBase> { damage });
        var swing = Part<TargetRootEntity>(prefab, "Swing").SetField("effects", new List<EffectBase> { area });
        swing.enabled = false;
        var reach = Part<HoldForEnemyInRangeSkill>(prefab, "Reach").SetField("range", 1.5f).SetField("skill", swing);
        reach.enabled = false;
        Part<InternalCooldownSkill>(prefab, "Melee").SetField("skill", reach).SetField("interCooldown", 1f).SetField("priority", 2);
        if (!ranged) return;
        var skin = ScriptableObject.CreateInstance<SkinData>();
        skin.SetField("sfx", new List<SkinSFX> { new SkinSFX { ID = "shot" } });
        unit.GetComponent<SkinController>().Skins = new List<SkinData> { skin };
        var shot = Part<SpamSkill>(prefab, "Shot").SetField("Range", 0.5f).SetField("DummyProjectilePrefab", Content.Projectile("Projectile"))
            .SetField("ProjectileEffects", new List<EffectBase> { damage }).SetField("spamSFX_IDs", new[] { "shot" });
        shot.enabled = false;
        Part<HoldForEnemyInRangeSkill>(prefab, "Aim").SetField("range", 5f).SetField("skill", shot).SetField("priority", 1);
    }

    /// <summary>The roster, each hero fighting as its own duel prefab.</summary>
    public static List<HeroDataRework> Roster()
    {
        var roster = Content.Roster();
        foreach (var hero in roster)
        {
            hero.DuelPrefab = hero.GetComponent<EntityController>();
            hero.gameObject.layer = LayerMask.NameToLayer("Duel");
            Part<DuelTeamCollisionSetter>(hero.gameObject, "Layer");
            Fighter(hero.DuelPrefab, hero.ID == "archer" || hero.ID == "mage");
        }
        return roster;
    }

    /// <summary>The forest's nanas under their keys: melee "mn", ranged "rn", and "tn" that the turn-7 wave adds.</summary>
    public static List<CombatManager.StageNana> Nanas() => new[] { ("mn", false), ("rn", true), ("tn", false) }.Select(n =>
    {
        var nana = Content.Unit("Nana " + n.Item1, ("hp", 60), ("ad", 4));
        nana.Tags.Add("nana");
        Fighter(nana, n.Item2);
        return new CombatManager.StageNana { Zone = ZoneId.Forest, Key = n.Item1, Prefab = nana };
    }).ToList();


    /// <summary>
    /// The duel combat scene: the arena and its managers, both spawners with the hub, the loading
    /// screen and the match history overlay.
    /// </summary>
    public static DuelSpawnerHub Combat(List<CombatManager.StageNana> nanas)
    {
        Content.Camera();
        Content.Build<CombatSpawner>("CombatSpawner");
        Content.Build<CombatManager>("CombatManager", manager => manager.StageNanas = nanas);
        Content.Build<EventSetter>("EventSetter");
        Content.Build<Wicked.DeathTriggerManager>("DeathTriggerManager");
        Content.Build<DuelHistoryManager>("DuelHistoryManager");
        Content.Build<ArenaSwapper>("Arena", arena =>
        {
            arena.SetField("backgroundRenderer", Content.Child<SpriteRenderer>(arena, "Background")).SetField("foregroundRenderer", Content.Child<SpriteRenderer>(arena, "Foreground"));
            var zone = Content.Child<Transform>(arena, "Forest Props").gameObject;
            zone.SetActive(false);
            arena.SetField("backgroundsList", new List<Sprite> { Sprite.Blank("forest back") }).SetField("foregroundsList", new List<Sprite> { Sprite.Blank("forest front") })
                .SetField("zoneSpecificObjects", new List<GameObject> { zone });
        });
        Content.Build<LoadingScreenController>("Loading Screen", loading =>
        {
            var hero = Content.Child<Image>(loading, "Hero Art");
            loading.SetField("loadingText", Content.Child<TextMeshProUGUI>(loading, "Loading")).SetField("countdownText", Content.Child<TextMeshProUGUI>(loading, "Countdown"))
                .SetField("background", Content.Child<Image>(loading, "Background")).SetField("heroRoatingAnimation", hero.gameObject.AddComponent<HeroRoatingAnimation>().SetField("hero", hero));
        });
        var player = Content.Build<DuelSpawner>("Player Spawner", s => s.transform.position = new Vector3(-3, 0));
        var enemy = Content.Build<DuelSpawner>("Enemy Spawner", s => s.SetField("team", CombatSpawner.Teams.Enemies).transform.position = new Vector3(3, 0));
        var hub = Content.Build<DuelSpawnerHub>("Duel Hub", h =>
        {
            h.gameObject.AddComponent<AttributeController>();
            var immortality = h.gameObject.AddComponent<StackingSpecial>();
            immortality.enabled = false;
            h.SetField("playerSpawner", player).SetField("enemySpawner", enemy).SetField("immortalitySkill", immortality);
        });
        Content.Tooltips(("rare", Color.blue), ("unique", Color.red));
        foreach (int team in new[] { CombatSpawner.Teams.Allies, CombatSpawner.Teams.Enemies })
            for (int index = 0; index < 4; index++)
                Content.Build<DuelHeroTooltips>($"Slot Tooltip {team}-{index}", t => t.SetField("team", team).SetField("index", index));
        History();
        return hub;
    }

    /// <summary>The match history overlay with its page buttons and a match slot template.</summary>
    public static DuelHistoryOverlayController History()
    {
        MatchSlotController slot = null;
        Engine.CreatePrefab("Match Slot", go =>
        {
            slot = go.AddComponent<MatchSlotController>();
            slot.SlotPlayerHeroes = Enumerable.Range(1, 4).Select(i => Content.EndCombatHero(i)).ToList();
            slot.SlotEnemyHeroes = Enumerable.Range(1, 4).Select(i => Content.EndCombatHero(i)).ToList();
            slot.RoundText = Content.Child<TextMeshProUGUI>(slot, "Round");
            slot.DateText = Content.Child<TextMeshProUGUI>(slot, "Date");
            slot.CrownImage = Content.Child<Image>(slot, "Crown");
            foreach (var hero in slot.SlotPlayerHeroes.Concat(slot.SlotEnemyHeroes)) hero.transform.SetParent(go.transform, false);
        });
        return Content.Build<DuelHistoryOverlayController>("History Overlay", overlay =>
        {
            var panel = Content.Child<RectTransform>(overlay, "Panel");
            panel.gameObject.SetActive(false);
            overlay.SetField("panel", panel.gameObject).SetField("matchSlot", slot).SetField("slotList", Content.Child<RectTransform>(panel, "Slots"))
                .SetField("pageText", Content.Child<TextMeshProUGUI>(panel, "Page")).SetField("btnNext", Content.Child<Button>(panel, "Next").gameObject)
                .SetField("btnPrev", Content.Child<Button>(panel, "Previous").gameObject).SetField("itemsPerPage", 3);
        });
    }
}
