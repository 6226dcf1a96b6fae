/*
 * Tests the skin system: buying a skin with quest coins, equipping and unequipping it with the
 * matching event, and applying a skin's sprites to a unit through replacers and the swap effect.
 * `Skin` builds skin data with sprite entries by ID, each with an optional enemy variant. Each
 * test loads the title scene first, which provides the hero roster whose `SkinController` takes
 * the skins.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkinTests : World
{
    internal static SkinData Skin(string hero, int index, int cost, params (string id, Sprite sprite, Sprite enemy)[] sprites)
    {
        var skin = ScriptableObject.CreateInstance<SkinData>();
        skin.HeroID = hero;
        skin.Index = index;
        skin.Cost = cost;
        var list = new List<SkinData.SkinSprite>();
        foreach (var (id, sprite, enemy) in sprites) list.Add(new SkinData.SkinSprite { ID = id, Sprite = sprite, EnemySprite = enemy });
        // The sprite list is written with `SetField`, and the skin is returned from that call.
        return skin.SetField("sprites", list);
    }

    [Fact]
    public void BuyingPaysOrRefusesAndEquippingChangesTheHeroesSkin()
    {
        var (roster, _) = TitleScene();
        var gold = Skin("archer", 1, 80);
        roster[2].GetComponent<SkinController>().Skins = new List<SkinData> { Skin("archer", 0, 0), gold };
        var equipped = new List<string>();
        SkinManager.OnHeroEquipSkin += equipped.Add;

        // The skin costs 80: 50 coins are refused, and 100 coins leave 20 and unlock the skin.
        QuestManager.Coins = 50;
        Assert.False(SkinManager.UnlockSkin(gold));
        QuestManager.Coins = 100;
        Assert.True(SkinManager.UnlockSkin(gold));
        Assert.Equal((20, true), (QuestManager.Coins, gold.Unlocked));
        SkinManager.EquipSkin(gold);
        // Equipping makes index 1 the archer's equipped skin, and unequipping falls back to index
        // 0. Both steps raise the equip event for "archer", giving two entries.
        Assert.Equal((1, true), (SkinManager.GetHeroEquippedSkinIndex("archer"), SkinManager.IsSkinEquipped(gold)));
        Assert.Equal(2, SkinManager.GetAllSkins()["archer"].Count);
        SkinManager.UnequipSkin(gold);
        Assert.Equal(0, SkinManager.GetHeroEquippedSkinIndex("archer"));
        Assert.Equal(new[] { "archer", "archer" }, equipped);
    }

    [Fact]
    public void ReplacersAndTheSwapEffectPutTheSkinsSpritesOnAUnit()
    {
        var (roster, _) = TitleScene();
        var (body, hat, enemyHat, blade) = (Sprite.Blank("body"), Sprite.Blank("hat"), Sprite.Blank("enemy hat"), Sprite.Blank("blade"));
        // The empty ID is the body sprite, and only "hat" has an enemy variant.
        var skins = new List<SkinData> { Skin("mage", 0, 0, ("", body, null), ("hat", hat, enemyHat), ("blade", blade, null)) };
        roster[3].GetComponent<SkinController>().Skins = skins;
        // The unit is spawned on team 2 with the mage's skins. Where a skin sprite has an enemy
        // variant, the test expects that variant.
        var unit = Content.Spawn(Content.Unit("unit"), 2, Vector2.zero);
        var controller = unit.GetComponent<SkinController>();
        controller.HeroSkinID = "mage";
        controller.Skins = skins;
        var graphics = unit.GetComponent<GraphicsContainer>();
        graphics.WeaponSpriteRenderer = new GameObject("weapon").AddComponent<SpriteRenderer>();

        var simple = Probe.On<SpriteRenderer>(unit);
        simple.gameObject.AddComponent<SkinSimpleReplacer>();
        var random = Probe.On<SpriteRenderer>(unit);
        random.gameObject.AddComponent<SkinRandomReplacer>().SetField("possibleIDs", new List<string> { "hat" });
        var swap = Probe.On<SkinSwapEffect>(unit, ("weaponSkinID", "blade"), ("bodySkinID", ""));
        // The swap effect loads its attributes and the engine is stepped before activation, so the
        // replacers have run before the swap changes the body and weapon.
        swap.LoadAttributes(unit.GetComponent<AttributeController>());
        Engine.Step();
        swap.Activate(unit, unit);

        Assert.Equal((body, enemyHat, enemyHat, blade), (simple.sprite, random.sprite, graphics.BodySpriteRenderer.sprite, graphics.WeaponSpriteRenderer.sprite));
    }
}
