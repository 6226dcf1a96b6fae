// The host's part: the objects and prefabs that the engine would load from the game's scenes and
// assets, built in code with their serialized fields set before they wake.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Content
{
    /// <summary>A scene object whose serialized fields are set before Awake, as a loaded scene's are.</summary>
    public static T Build<T>(string name, Action<T> configure = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        var component = go.AddComponent<T>();
        configure?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>The item prefabs, each loaded from its text in Resources/Items with the editor's LoadItem command.</summary>
    public static List<ItemData> Items()
    {
        return Resources.LoadAll<TextAsset>("Items").Select(text =>
        {
            var prefab = Engine.CreatePrefab("Item " + text.name);
            prefab.AddComponent<AttributeController>();
            var item = prefab.AddComponent<ItemData>();
            item.DataText = text;
            Engine.RunContextMenu(item, "LoadItem");
            prefab.AddComponent<RefineController>();
            return item;
        }).ToList();
    }

    /// <summary>A unit prefab: entity, starting attributes, health, buffs and visuals.</summary>
    public static EntityController Unit(string name, params (string key, float flat)[] stats)
    {
        var prefab = Engine.CreatePrefab(name);
        var entity = prefab.AddComponent<EntityController>();
        var attributes = prefab.AddComponent<AttributeController>();
        foreach (var (key, flat) in stats)
            attributes.StartingValuesAdd(new AttKeyValue(key, new AttributeValue(flat, 0)));
        prefab.AddComponent<Health>();
        prefab.AddComponent<BuffController>();
        prefab.AddComponent<SkinController>().HeroSkinID = name;
        prefab.AddComponent<CircleCollider2D>();
        prefab.AddComponent<MovementController>();
        prefab.AddComponent<SkillController>();
        var body = Engine.CreatePrefab("Body").AddComponent<SpriteRenderer>();
        body.transform.SetParent(prefab.transform);
        prefab.AddComponent<GraphicsContainer>().BodySpriteRenderer = body;
        return entity;
    }

    /// <summary>A projectile prefab: a trigger body that flies and hits through its targeter.</summary>
    public static DummyProjectile Projectile(string name)
    {
        var prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<EntityController>().Type = EntityType.Skill;
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<CircleCollider2D>().isTrigger = true;
        prefab.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        prefab.AddComponent<ProjectileExpirationTimer>();
        return prefab.AddComponent<DummyProjectile>();
    }

    /// <summary>The scene's main camera over the arena.</summary>
    public static Camera Camera()
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        return camera;
    }

    /// <summary>A live unit of a team at a position.</summary>
    public static EntityController Spawn(EntityController prefab, int team, Vector2 position)
    {
        var unit = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        unit.SetTeam(team);
        return unit;
    }

    /// <summary>A hero prefab: a unit with its hero definition.</summary>
    public static HeroDataRework Hero(string id, string name, params (string key, float flat)[] stats)
    {
        var prefab = Unit(name, stats).gameObject;
        prefab.GetComponent<EntityController>().Tags.AddRange(new[] { id, "hero" });
        var hero = prefab.AddComponent<HeroDataRework>();
        hero.ID = id;
        hero.Name = name;
        return hero;
    }

    public static List<HeroDataRework> Roster() => new List<HeroDataRework>
    {
        Hero("king", "King", ("hp", 300), ("ad", 10)),
        Hero("warrior", "Warrior", ("hp", 250), ("ad", 12), ("armor", 2)),
        Hero("archer", "Archer", ("hp", 160), ("ad", 14)),
        Hero("mage", "Mage", ("hp", 150), ("ap", 20)),
        Hero("cleric", "Cleric", ("hp", 170), ("ap", 10)),
    };

    /// <summary>The persistent managers of the title scene, which every later scene keeps.</summary>
    public static void Managers(List<HeroDataRework> roster, List<ItemData> items)
    {
        Build<WickedSaveManager>("WickedSaveManager");
        Build<DuelProgressManager>("DuelProgressManager");
        Build<PartyData>("PartyData");
        Build<BagData>("BagData");
        Build<ShopData>("ShopData");
        Build<DuelPartyData>("DuelPartyData");
        Build<ItemManager>("ItemManager", manager => manager.itemList = items);
        Build<HeroDataManager>("HeroDataManager", manager =>
        {
            manager.allHeroPool = roster;
            manager.heroes = new List<HeroDataRework>(roster);
            manager.SetField("defaultHeroes", new List<HeroDataRework>(roster));
        });
    }

    /// <summary>The duel session the title scene keeps: Steam's manager, and the server link with its error popup under the managers.</summary>
    public static DuelServerComs DuelOnline(string serverUrl)
    {
        Build<SteamManager>("SteamManager");
        var popup = Build<KingMessage>("KingMessage", message =>
        {
            message.SetField("messageText", Child<TextMeshProUGUI>(message, "Text"));
            foreach (string button in new[] { "buttonMenu", "buttonDiscord", "buttonContinue", "buttonLethal" })
                message.SetField(button, Child<Button>(message, button).gameObject);
        });
        popup.gameObject.SetActive(false);
        var coms = Build<DuelServerComs>("DuelServerComs", c => c.SetField("uriBase", serverUrl).SetField("kingMessage", popup));
        coms.transform.SetParent(WickedSaveManager.Instance.transform);
        popup.transform.SetParent(coms.transform);
        return coms;
    }

    /// <summary>The main menu's duel entry: the scene changer, the duel button with its sound and the trophy shelf, each trophy layout hidden.</summary>
    public static DuelMainMenuButton DuelMenu()
    {
        Build<LevelLoader>("LevelLoader");
        Build<DuelTrophies>("Trophies", trophies =>
        {
            foreach (string medal in new[] { "gold", "silver", "bronze" })
            {
                var layout = Child<Image>(trophies, medal);
                layout.gameObject.SetActive(false);
                trophies.SetField(medal + "TrophyText", Child<TextMeshProUGUI>(layout, "Count"));
            }
        });
        return Build<DuelMainMenuButton>("Duel Button", button => button.SetField("sceneName", "Duel First").SetField("audioClip", new AudioClip { name = "Duel" }));
    }

    /// <summary>The terms of service with their sign form, hidden until opened.</summary>
    public static TermsOfService Terms()
    {
        var form = new GameObject("Sign Form");
        form.SetActive(false);
        return Build<TermsOfService>("TermsOfService", terms => terms.SetField("signForm", form));
    }

    /// <summary>A duel screen: the terms, the four party slots, the round label and the continue button (waiting for a first hero on the first screen).</summary>
    public static DuelLogInContinue DuelScreen(bool firstScreen)
    {
        Terms();
        var heroes = Enumerable.Range(0, 4).Select(i => Build<PartyHero>("Party Hero " + i)).ToArray();
        Build<DuelLevelIndicator>("Level", level => level.SetField("textBox", Child<TextMeshProUGUI>(level, "Text")));
        return Build<DuelLogInContinue>("Continue", button =>
        {
            var b = Child<Button>(button, "Button");
            button.SetField("firstScreen", firstScreen).SetField("button", b).SetField("buttonText", Child<TextMeshProUGUI>(b, "Text")).SetField("heroes", heroes);
        });
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}
