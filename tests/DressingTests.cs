/*
 * Checks scene-dressing behaviours. Some scripts hide or show objects based on the map layer,
 * achievements, player prefs or shop state. Visual helpers fade sprites, slide or loop objects,
 * swap sprites, play a delayed sound and format wave text. Each test sets any global state first,
 * creates components with Probe.Make, Probe.On or Content.Build, and steps the engine a set number
 * of frames before asserting.
 */
using System.Collections.Generic;
using Effects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HideTests : World
{
    private static GameObject Hidden<T>(params (string field, object value)[] fields) where T : Component => Probe.Make<T>(fields).gameObject;

    [Fact]
    public void EachHideScriptHidesOnItsOwnCondition()
    {
        MapGlobalInfo.actualLayer = 0;
        Content.Build<BagData>("bag");
        // Progress 1 on firstWin is treated as reached by the achievement checks below.
        Content.Build<AchievementManager>("achievements", a => a.AchievementsDataList.Add(new AchievementData { Name = "firstWin", Progress = 1 }));
        // A value of 1 for tutorialSeen counts as true for HideIfPlayerPref.
        PlayerPrefs.SetInt("tutorialSeen", 1);
        var objects = new[]
        {
            Hidden<HideBeforeNodeX>(("level", 1)),
            Hidden<HideBeforeNodeX>(("level", 0)),
            Hidden<HideIfFirstNode>(),
            Hidden<HideIfFirstRun>(),
            Hidden<HideIfFirstRun>(("forceToShow", true)),
            Hidden<HideIfAchievement>(("achievementTarget", "firstWin"), ("stateTarget", true)),
            Hidden<HideIfAchievement>(("achievementTarget", "firstWin"), ("stateTarget", false)),
            Hidden<HideIfPlayerPref>(("keyTarget", "tutorialSeen"), ("stateTarget", true)),
            Hidden<HideIfPlayerPref>(("keyTarget", "other"), ("stateTarget", true)),
        };
        Engine.Step();
        // At map layer 0, these end up hidden: level 1 before the node, the first-node check,
        // first run without forceToShow, the reached achievement with stateTarget true, and the
        // set pref with stateTarget true. The others stay shown, including the pref key that was
        // never set.
        Assert.Equal(new[] { false, true, false, false, true, false, true, false, true }, System.Array.ConvertAll(objects, o => o.activeSelf));
    }

    [Fact]
    public void FirstShopHintHidesOnceAHeroIsBoughtAndQuickDisablerEnablesItsTarget()
    {
        var hero = Content.Build<PartyHero>("slot");
        var enabler = Content.Build<ShopPlayButtonEnabler>("play", e => e.SetField("playButton", new GameObject("button").AddComponent<Button>()).SetField("heroes", new[] { hero }));
        var hint = Probe.Make<HideIfHeroBuyedFirstShop>(("enabler", enabler));
        hint.gameObject.SetActive(false);
        Content.Build<PartyData>("party");
        hero.ReceiveHero(Content.Hero("mage", "Mage"));
        // Re-enabling the hint after a hero was bought makes it hide itself at once, with no step
        // needed.
        hint.gameObject.SetActive(true);
        Assert.False(hint.gameObject.activeSelf);

        var target = new GameObject("target");
        target.SetActive(false);
        Probe.Make<QuickDisabler>(("toEnable", target));
        // QuickDisabler turns its inactive target on as soon as it is made.
        Assert.True(target.activeSelf);
    }
}

public class VisualTests : World
{
    [Fact]
    public void FadeInRaisesTheSpritesAlphaFromItsStartingFade()
    {
        var sprite = new GameObject("sprite").AddComponent<SpriteRenderer>();
        Probe.Make<FadeIn>(("spritesToFade", new List<SpriteRenderer> { sprite }), ("holdFor", 0.5f));
        Engine.Step(1);
        // Alpha is between 0.2 and 0.3 after one step and sits at 0.2 through the hold at 21
        // steps. It reaches 1 by 81 steps.
        Assert.InRange(sprite.color.a, 0.2f, 0.3f);
        Engine.Step(20);
        Assert.Equal(0.2f, sprite.color.a, 3);
        Engine.Step(60);
        Assert.Equal(1f, sprite.color.a, 3);
    }

    [Fact]
    public void HorizontalLoopGoesBackAndForthAndASinglePassDestroysTheObject()
    {
        var looping = Probe.Make<HorizontalMovementLoop>(("range", 2f), ("speed", 1f), ("forceStart", true), ("easeType", DG.Tweening.Ease.Linear));
        var once = Probe.Make<HorizontalMovementLoop>(("range", 2f), ("speed", 1f), ("forceStart", true), ("loop", false));
        var parent = new GameObject("parent");
        parent.transform.position = new Vector3(10, 0, 0);
        var child = Probe.On<HorizontalMovementLoop>(parent.transform, ("range", 2f), ("speed", 1f), ("forceStart", true), ("easeType", DG.Tweening.Ease.Linear));
        Engine.Step(51);
        // After 51 steps, both linear loops are near local x 2, including the one under a parent
        // at x 10. The non-looping one is destroyed after its single pass, and 50 more steps bring
        // the looping one back near 0.
        Assert.InRange(looping.transform.localPosition.x, 1.8f, 2f);
        Assert.InRange(child.transform.localPosition.x, 1.8f, 2f);
        Assert.False(once);
        Engine.Step(50);
        Assert.InRange(looping.transform.localPosition.x, 0f, 0.2f);
    }

    [Fact]
    public void NodeIntroSlidesInFromTheLeft()
    {
        var node = new GameObject("node", typeof(RectTransform)).AddComponent<InteractionNodeIntroAnimation>();
        Engine.Step(2);
        // The node starts left of -8 after 2 steps and is at local x 0 by step 112.
        Assert.True(node.transform.localPosition.x < -8f);
        Engine.Step(110);
        Assert.Equal(0f, node.transform.localPosition.x, 2);
    }

    [Fact]
    public void SpritesFollowHatsTeamsAndDifficulty()
    {
        var hat = Sprite.Blank("hat");
        var hatImage = Content.Build<Image>("hat", i => i.gameObject.AddComponent<BirthdayHatController>().SetField("hats", new List<Sprite> { hat }));
        var enemy = Content.Spawn(Content.Unit("unit"), 2, Vector2.zero);
        var enemyBody = Sprite.Blank("enemy body");
        Probe.On<TeamSpriteChanger>(enemy, ("bodySprite", enemyBody));
        Content.Build<CombatManager>("combat", c => c.Difficulty = CombatDifficulties.Elite);
        var elite = Sprite.Blank("elite");
        var marker = Content.Build<SpriteRenderer>("marker", r => r.gameObject.AddComponent<SpriteSwapper>().SetField("eliteSprite", elite));
        Engine.Step();
        // One step lets the sprites be assigned: the only hat in the list, the body sprite for the
        // team 2 unit, and the elite sprite under Elite difficulty.
        Assert.Equal(hat, hatImage.sprite);
        Assert.Equal(enemyBody, enemy.GetComponentInChildren<GraphicsContainer>().BodySpriteRenderer.sprite);
        Assert.Equal(elite, marker.sprite);
    }

    [Fact]
    public void SpawnSoundPlaysAfterItsDelayAndTheSpawnJiggles()
    {
        var clip = new AudioClip { name = "spawn" };
        Probe.Make<SpawnSound>(("audioClip", clip), ("delay", 0.5f), ("volume", 0.5f));
        Engine.Step(20);
        // The 0.5 s delay has not passed at 20 steps. By 30 steps the clip has played at volume
        // 0.5.
        Assert.Empty(AudioSource.Played);
        Engine.Step(10);
        Assert.Equal((clip, 0.5f), AudioSource.Played[0]);

        var borne = Probe.Make<JiggleBorne>(("jiggleFactor", 0.5f));
        Engine.Step();
        // One step of jiggling moves the object off the origin, but by less than the 0.5 factor.
        Assert.InRange(borne.transform.position.magnitude, 0.0001f, 0.5f);
    }

    [Fact]
    public void StageDisplayShowsTheWaveOneBasedAndAWaveSlotPicksOneOfItsWaves()
    {
        var text = new GameObject("text").AddComponent<TextMeshProUGUI>();
        var counter = Probe.Make<WaveCounter>(("waveText", text));
        Probe.Make<StageDisplay>(("waveCounter", counter)).SetWaveText(2, 5, CombatDifficulties.Boss);
        // Wave index 2 of 5 is shown one-based as 3/5.
        Assert.Equal("3/5", text.text);

        var wave = ScriptableObject.CreateInstance<WaveData>();
        Assert.Equal(wave, new WaveSlot { PossibleWaves = new List<WaveData> { wave } }.GetRandom());
        // A slot with one wave returns that wave, and an empty slot returns null.
        Assert.Null(new WaveSlot { PossibleWaves = new List<WaveData>() }.GetRandom());
    }
}
