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
        var entity = prefab.GetComponent<EntityController>();
        entity.Tags.AddRange(new[] { id, "hero" });
        entity.Team = entity.OriginalTeam = CombatSpawner.Teams.Allies;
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
        Build<ItemManager>("ItemManager", manager =>
        {
            manager.itemList = items;
            manager.rarityBorders = Sprites("border", 7).ToArray();
            manager.rarityColor = Enumerable.Repeat(Color.white, 7).ToArray();
        });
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

    /// <summary>A duel screen: the terms, the shop's offers, the four party slots in their places, the round label and the continue button (waiting for a first hero on the first screen).</summary>
    public static DuelLogInContinue DuelScreen(bool firstScreen)
    {
        Terms();
        Build<ShopSellerHeroes>("Shop Heroes");
        var heroes = Enumerable.Range(0, 4).Select(i => Build<PartyHero>("Party Hero " + i, slot => slot.Index = i)).ToArray();
        Build<DuelLevelIndicator>("Level", level => level.SetField("textBox", Child<TextMeshProUGUI>(level, "Text")));
        return Build<DuelLogInContinue>("Continue", button =>
        {
            var b = Child<Button>(button, "Button");
            b.onClick.AddListener(() => LevelLoader.Instance.GoToScene("Duel Combat"));
            button.SetField("firstScreen", firstScreen).SetField("button", b).SetField("buttonText", Child<TextMeshProUGUI>(b, "Text")).SetField("heroes", heroes);
        });
    }

    /// <summary>The persistent input and tooltip managers: the controller's button art, the named colours, and the tooltip's canvas, formatter and cell prefabs.</summary>
    public static TooltipManager Tooltips(params (string key, Color color)[] colors)
    {
        Build<InputManager>("InputManager", manager => manager.SetField("instanceControllerSprites", Sprites("xbox"))
            .SetField("xboxSprites", Sprites("xbox")).SetField("playstationSprites", Sprites("playstation")));
        Build<AudioMenuOpener>("AudioMenuOpener");
        Build<ColorManager>("ColorManager", manager => manager.SetField("colors", colors.Select(c => new ColorManager.NamedColor { Key = c.key, Color = c.color }).ToList()));
        return Build<TooltipManager>("TooltipManager", tooltip =>
        {
            tooltip.canvas = tooltip.gameObject.AddComponent<Canvas>();
            tooltip.formatter = tooltip.gameObject.AddComponent<TooltipTextFormatting>();
            tooltip.moveContainer = Child<RectTransform>(tooltip, "Move").gameObject;
            tooltip.listBase = Child<CanvasGroup>(tooltip.moveContainer.transform, "List").gameObject;
            tooltip.listContainerPrefab = Engine.CreatePrefab("Column").AddComponent<TooltipColumnController>();
            tooltip.tooltipPresetBase = Cell<TooltipCell>("Base");
            tooltip.tooltipPresetSkill = Cell<TooltipCell>("Skill");
            tooltip.tooltipPresetSkillLocked = Cell<TooltipCell>("Skill Locked");
            tooltip.tooltipPresetBuff = Cell<TooltipCell>("Buff");
            tooltip.tooltipPresetHero = Cell<TooltipCellHero>("Hero");
            tooltip.tooltipPresetItem = Cell<TooltipCellHero>("Item");
            tooltip.tooltipPresetPet = Cell<TooltipCellHero>("Pet");
            tooltip.tooltipPresetPet.AddComponent<ChangeColorLocked>().SetField("graphics", tooltip.tooltipPresetPet.GetComponentsInChildren<Graphic>());
        });
    }

    /// <summary>The controller cursor with four hint rows, each a button icon over its text.</summary>
    public static CursorController Cursor() => Build<CursorController>("Cursor", cursor =>
    {
        cursor.gameObject.AddComponent<ControllerCursorSelector>();
        var icons = Enumerable.Range(0, 4).Select(i => Child<Image>(cursor, "Hint " + i)).ToList();
        cursor.SetField("icons", icons).SetField("texts", icons.Select(icon => Child<TextMeshProUGUI>(icon, "Text")).ToList());
    });

    /// <summary>The shop's token pile with its tokens, each marked while picked, the four party slots with their direction keys hidden, the shopkeeper and the shrine.</summary>
    public static (ShopTokenPanel panel, PartyHero[] slots) TokenShop(int tokens)
    {
        Build<ShopData>("ShopData");
        Build<ShopkeeperController>("Shopkeeper");
        Build<ShrineController>("Shrine");
        var panel = Build<ShopTokenPanel>("Tokens");
        for (var i = 0; i < tokens; i++)
        {
            var token = Child<Button>(panel, "Token " + i);
            var marker = Child<Image>(token, "Picked").gameObject;
            marker.SetActive(false);
            token.gameObject.AddComponent<ShopTokenDisplay>().SetField("pickedMarker", marker);
        }
        var slots = Enumerable.Range(0, 4).Select(i => Build<PartyHero>("Party Hero " + i, slot =>
        {
            var key = Child<Image>(slot, "Key").gameObject;
            key.SetActive(false);
            slot.Index = i;
            slot.SetField("hotkeyObject", key);
        })).ToArray();
        return (panel, slots);
    }

    /// <summary>An end-of-combat hero panel at a party position: the portrait with its hero tooltips, the level, death and MVP marks, the three stat bars and three item slots.</summary>
    public static EndCombatHudHero EndCombatHero(int index) => Build<EndCombatHudHero>("Hero Panel " + index, panel =>
    {
        var portrait = Child<Image>(panel, "Portrait");
        portrait.gameObject.AddComponent<SimpleTooltipTriggerHeroRuntime>();
        portrait.gameObject.AddComponent<RunHistoryHeroTooltip>();
        panel.SetField("index", index).SetField("heroImage", portrait).SetField("backgroundHeroArt", Child<Image>(panel, "Background"))
            .SetField("mvpIndicator", Child<Image>(panel, "MVP")).SetField("heroLevelIndicator", Child<Image>(panel, "Level"))
            .SetField("deadFeedbbackX", Child<Image>(panel, "Dead")).SetField("heroLevelSprites", Sprites("level", 3));
        panel.mvpSprite = Sprite.Blank("mvp");
        panel.svpSprite = Sprite.Blank("svp");
        foreach (string bar in new[] { "damageDelt", "damageTaken", "healTotal" })
        {
            var slider = Child<Slider>(panel, bar);
            panel.SetField(bar + "Bar", slider).SetField(bar + "Text", Child<TextMeshProUGUI>(slider, "Text"));
        }
        var items = Child<RectTransform>(panel, "Items");
        panel.SetField("slotItems", Enumerable.Range(0, 3).Select(i => Child<EndCombatHudHeroItem>(items, "Item " + i)
            .SetField("index", i).SetField("itemImage", Child<Image>(items, "Icon " + i)).SetField("itemImageBg", Child<Image>(items, "Border " + i))
            .SetField("refine", Child<TextMeshProUGUI>(items, "Refine " + i)).SetField("defaultItemSprite", Sprite.Blank("locked slot"))).ToArray());
    });

    /// <summary>The end-of-combat income list under its pivots, and the prefabs of its entries: an earned item, a hero that joined and a synergy's tokens.</summary>
    public static (EndCombatHudIncomeControl control, GameObject item, GameObject hero, GameObject token) Income(int pivots)
    {
        var control = Build<EndCombatHudIncomeControl>("Income", c => c.SetField("pivots", Enumerable.Range(0, pivots).Select(i => Child<RectTransform>(c, "Pivot " + i).gameObject).ToList()));
        var item = Entry<EndCombatHudItemIncome>("Item Income", e => e.SetField("itemName", Child<TextMeshProUGUI>(e, "Name"))
            .SetField("itemImage", Child<Image>(e, "Icon")).SetField("itemImageBg", Child<Image>(e, "Border")));
        var hero = Entry<EndCombatHudHeroIncome>("Hero Income", e => e.SetField("heroTextIncome", Child<TextMeshProUGUI>(e, "Name"))
            .SetField("heroSprite", Child<Image>(e, "Icon")).SetField("heroTier", Child<Image>(e, "Tier")).SetField("tiers", Sprites("tier", 3).ToArray()));
        var token = Entry<EndCombatHudTokenIncome>("Token Income", e => e.SetField("tokenTextIncome", Child<TextMeshProUGUI>(e, "Income"))
            .SetField("tokenTextTotal", Child<TextMeshProUGUI>(e, "Total")).SetField("itemImage", Child<Image>(e, "Icon")));
        return (control, item, hero, token);
    }

    /// <summary>The duel leaderboard: ten rows and the player's own row, hidden until filled, each with its avatar, name, points, rank, background and victory count.</summary>
    public static LeaderboardController Leaderboard()
    {
        var rows = Enumerable.Range(0, 11).Select(i => Build<LeaderboardCell>("Row " + i, cell =>
        {
            cell.SetField("playerIcon", Child<RawImage>(cell, "Avatar")).SetField("playerBackground", Child<Image>(cell, "Background")).SetField("kingFaceTexture", new Texture2D(1, 1))
                .SetField("backgroundPlayer", Sprite.Blank("player row")).SetField("backgroundEnemy", Sprite.Blank("row"));
            foreach (string text in new[] { "playerName", "playerPoints", "playerRank" })
                cell.SetField(text, Child<TextMeshProUGUI>(cell, text));
            var victories = Child<LeaderboardCellVictories>(cell, "Victories");
            victories.SetField("leaderboardCell", cell).SetField("textDisplay", Child<TextMeshProUGUI>(victories, "Count"));
        })).ToList();
        rows.ForEach(row => row.gameObject.SetActive(false));
        return Build<LeaderboardController>("Leaderboard", board => board.SetField("cells", rows.Take(10).ToList()).SetField("playerSoloCell", rows[10]));
    }

    /// <summary>A duel player's Steam name and avatar, the player's or the opponent's; the king's while there is none.</summary>
    public static DuelPlayerDisplay PlayerDisplay(bool isOpponent) => Build<DuelPlayerDisplay>(isOpponent ? "Opponent" : "Player", display => display.SetField("isOpponent", isOpponent)
        .SetField("playerIcon", Child<RawImage>(display, "Avatar")).SetField("playerName", Child<TextMeshProUGUI>(display, "Name")).SetField("kingFace", new Texture2D(1, 1)).SetField("kingName", "King"));

    /// <summary>The party-slot shop: the menu sounds, its tooltip, the picture that follows a drag, the slots with their level displays, and a card for each hero on sale.</summary>
    public static (UI.ShopWindow shop, List<SlotContainer> slots, List<HeroDisplay> cards) SlotShop(string[] positions, params Heroes.Hero[] heroes)
    {
        Build<AudioMenuOpener>("Menu Sounds");
        var tooltip = Build<ShopTooltip>("Shop Tooltip", t =>
        {
            t.gameObject.AddComponent<RectTransform>();
            t.SetField("colorHighlight", Color.white).SetField("colorFaded", Color.gray);
            foreach (string text in new[] { "title", "synergies", "description", "small" })
                t.SetField(text, Child<TextMeshProUGUI>(t, text));
        });
        var dragger = Build<DraggerContainer>("Dragger", d => d.SetField("image", Child<Image>(d, "Image")));
        dragger.gameObject.SetActive(false);
        var cards = heroes.Select(hero => Build<HeroDisplay>(hero.Name, c => c.SetField("costText", Child<TextMeshProUGUI>(c, "Cost")).SetField("icon", Child<Image>(c, "Icon"))
            .SetField("lockerObject", Child<RectTransform>(c, "Lock").gameObject).SetField("nameText", Child<TextMeshProUGUI>(c, "Name")))).ToList();
        var shop = Build<UI.ShopWindow>("Shop", s => s.SetField("tooltip", tooltip).SetField("dragger", dragger).SetField("cards", cards).SetField("heroes", heroes.ToList()));
        var slots = positions.Select(position => Build<SlotContainer>(position, slot =>
        {
            var level = Child<SlotLevel>(slot, "Level").SetField("rankImage", Child<Image>(slot, "Rank"))
                .SetField("rankImages", Sprites("rank", 3).ToArray()).SetField("tokensText", Child<TextMeshProUGUI>(slot, "Tokens"));
            level.gameObject.SetActive(false);
            slot.PositionName = position;
            slot.SetField("heroImage", Child<Image>(slot, "Hero")).SetField("defaultSprite", Sprite.Blank("empty slot")).SetField("levelUpFX", Engine.CreatePrefab("Level Up"))
                .SetField("shop", shop).SetField("slotLevel", level);
        })).ToList();
        return (shop, slots, cards);
    }

    private static GameObject Entry<T>(string name, Action<T> configure) where T : Component => Engine.CreatePrefab(name, prefab =>
    {
        prefab.AddComponent<RectTransform>();
        configure(prefab.AddComponent<T>());
    });

    private static GameObject Cell<T>(string name) where T : TooltipCell => Engine.CreatePrefab(name, prefab =>
    {
        prefab.AddComponent<RectTransform>();
        var cell = prefab.AddComponent<T>();
        foreach (string text in cell is TooltipCellHero ? new[] { "title", "synergy", "description", "small", "status" } : new[] { "title", "synergy", "description", "small" })
            cell.SetField(text, Child<TextMeshProUGUI>(cell, text));
    });

    private static List<Sprite> Sprites(string name, int count = 11) => Enumerable.Range(0, count).Select(i => Sprite.Blank(name + " " + i)).ToList();

    /// <summary>A child object of a scene object, carrying one component.</summary>
    public static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
