/*
 * Lets a cleric revive one fallen hero of its own team. It asks DuelClericReviveAuxiliar for a
 * dead hero at Start and on each OnHeroDeath, and claims one. It then shows a random localized
 * phrase and fills the casting bar over resDelay seconds. Last, it respawns the hero near the
 * cleric and applies the effects. Disabling the cleric mid-cast hands the claimed hero back.
 */
using System.Collections;
using System.Collections.Generic;
using FM.FloatingText;
using Lean.Localization;
using UnityEngine;

public class DuelClericRevive : MonoBehaviour {
    [SerializeField] private float resDelay = 4f;
    [SerializeField] private List<EffectBase> effects = new List<EffectBase>();

    private EntityController entityController;
    private AttributeController attributeController;
    private GraphicsContainer graphicsContainer;
    private CastingBar castingBar;
    private DuelSpawner duelSpawner;

    /// <summary>
    /// Set once a hero is claimed and never cleared after Start, so each cleric revives at most one
    /// hero.
    /// </summary>
    private bool usedRes;
    /// <summary>
    /// Party position of the claimed hero while the cast runs; -1 means no cast is pending.
    /// </summary>
    private int currentRevivingHero = -1;

    private readonly List<string> phrases = new List<string>() {
        "You are not done!",
        "Emerald Light, guide us!",
        "Not yet!",
    };

    private void Awake() {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
        castingBar = gameObject.GetComponentPlugged<CastingBar>();
    }

    private void Start() {
        duelSpawner = DuelSpawnerHub.GetDuelSpawner(entityController.OriginalTeam);
        usedRes = false;
        TryReviveHero();
    }

    private void OnEnable() {
        DuelClericReviveAuxiliar.OnHeroDeath += TryReviveHero;
    }

    private void OnDisable() {
        DuelClericReviveAuxiliar.OnHeroDeath -= TryReviveHero;
        if (currentRevivingHero != -1) {
            DuelClericReviveAuxiliar.ReturnHero(entityController.OriginalTeam, currentRevivingHero);
        }
    }

    private void TryReviveHero() {
        if (usedRes) return;
        var team = entityController.OriginalTeam;
        var pos = entityController.partyDataPosition;
        // pos starts as the cleric's own party position, which the query excludes, and comes back
        // as the chosen hero's position.
        if (!DuelClericReviveAuxiliar.GetDeadHero(team, ref pos)) return;
        usedRes = true;
        currentRevivingHero = pos;
        ResurrectHero();
    }

    private void ResurrectHero() {
        FMFloatingTextSpawner.Instance.Spawn(new FloatingTextInfo() {
            Color = graphicsContainer.MainColor,
            Lifetime = 2f,
            Speed = 1f,
            Size = 6,
            Text = LeanLocalization.GetTranslationText(phrases.Random()),
            Position = transform.position + new Vector3(0f, 0.5f, 0f),
        });
        StartCoroutine(Delay());
    }

    private IEnumerator Delay() {
        castingBar.SetValue(0f);
        castingBar.SetColor(Color.white);
        float time = resDelay;
        while (time > 0f) {
            time -= Time.deltaTime;
            // Fills from 0 to 1: with resDelay 4, after 1 s time is 3 and the bar shows 1 - 0.75 =
            // 0.25.
            castingBar.SetValue(1f - (time / resDelay));
            yield return null;
        }
        castingBar.SetValue(1f);
        castingBar.SetColor(graphicsContainer.MainColor);
        var entity = duelSpawner.SpawnAtPosition(currentRevivingHero, false);
        // Places the hero on a circle of radius 1.25 around the cleric at a random angle.
        entity.transform.position = (Vector2)transform.position + Random.insideUnitCircle.normalized * 1.25f;
        foreach (var effect in effects) {
            effect.LoadAttributes(attributeController);
            effect.Activate(entity, entityController);
        }
        currentRevivingHero = -1;
    }
}
