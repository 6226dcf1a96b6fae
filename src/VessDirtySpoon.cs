/*
 * Links the heroes of one side so a large hit is shared. One instance per side, chosen by original
 * team, survives and moves to the scene root. Every copy still adds its entity to that side's
 * spoon list and attaches a cooldown indicator. The survivor hooks ShareDestiny into the health of
 * the king and party heroes, or of duel heroes. When off cooldown, a hit of at least
 * minDamageThreshold is halved and made non-lethal, and the other half is split as damage among
 * the other spoon holders. Everyone involved gets a heal over time for what they took.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;

public class VessDirtySpoon : MonoBehaviour
{

    private static List<EntityController> bigSpoons = new List<EntityController>();
    private static List<EntityController> bigSpoonsEnemy = new List<EntityController>();

    [SerializeField] float minDamageThreshold = 20f;
    [SerializeField] Sprite buffSprite;
    [SerializeField] CooldownLegoSkill externalCooldown;
    [SerializeField] CooldownIndicatorBuffPluggin cooldownPlugin;
    
    private EntityController scoreOwner;
    Func<DamagePayload, DamagePayload> shareDestinyFunction;

    bool sameFrame;
    bool isPlayer;

    static VessDirtySpoon Instance;
    static VessDirtySpoon InstanceEnemy;

    void Awake()
    {
        var entity = gameObject.GetComponentPlugged<EntityController>();

        isPlayer = entity.OriginalTeam == EnummNamespace.WinTeam.Lord;

        if (!GetSpoons().Contains(entity))
        {
            GetSpoons().Add(entity);
        }

        var indicator = Instantiate(cooldownPlugin, entity.transform);
        // Copies use the surviving instance's cooldown, so every indicator on one side shows the
        // same timer.
        indicator.SetCooldownReal(GetInstance() ? GetInstance().externalCooldown : externalCooldown);
        indicator.gameObject.SetActive(true);

        if (GetInstance())
        {
            Destroy(gameObject);
            return;
        }

        SetInstance(this);

        transform.SetParent(null);
        shareDestinyFunction = ShareDestiny;
        scoreOwner = entity;
    }

    private VessDirtySpoon GetInstance()
    {
        return isPlayer ? Instance : InstanceEnemy;
    }

    private void SetInstance(VessDirtySpoon newInstance)
    {
        if(isPlayer)
        {
            Instance = newInstance;
        }
        else
        {
            InstanceEnemy = newInstance;
        }
    }

    private List<EntityController> GetSpoons()
    {
        return isPlayer ? bigSpoons :bigSpoonsEnemy;
    }

    private void SetSpoons(List<EntityController> newList)
    {
        if(isPlayer)
        {
            bigSpoons = newList;
        }
        else
        {
            bigSpoonsEnemy = newList;
        }
    }

    void Start()
    {
        if (DuelProgressManager.IsGameModeDuel)
        {
            // Duel mode registers the side's heroes already spawned and any spawned later, then
            // skips the king and party.
            var duelSpawner = DuelSpawnerHub.GetDuelSpawner(isPlayer);
            duelSpawner.GetSpawnedHeroList().ForEach((x) =>
            {
                RegisterHero(x);
            });
            duelSpawner.OnUnitSpawn += RegisterHero;
            return;
        }
        RegisterHero(KingController.Instance.GetComponent<EntityController>());
        PartyController.Instance.PartyPairingList.ForEach((x) => 
        {
            RegisterHero(x.Item3);
        });
        PartyController.Instance.OnHeroSpawn += RegisterHero;
    }

    void RegisterHero(EntityController entityController)
    {
        if (!entityController) return;
        entityController.GetComponent<Health>().OnBeforeDamageDealt += (1, shareDestinyFunction);
    }

    DamagePayload ShareDestiny(DamagePayload payload)
    {
        if (payload.Value < minDamageThreshold) return payload;

        // For the rest of the frame after a share, large hits on spoon holders are cancelled.
        // Large hits on others are halved, and those heroes are healed over time by the removed
        // half.
        if (sameFrame)
        {
            if(GetSpoons().Contains(payload.Target))
            {
                payload.IsLethal = false;
                payload.Value = 0;
                return payload;
            }

            ApplyHealing(payload.Target, payload.Value / 2f);
            payload.IsLethal = false;
            payload.Value /= 2f;
            return payload;
        }

        if (!externalCooldown.OffCooldown) return payload;
        externalCooldown.EnterCooldown();
        payload.Value /= 2f;
        payload.IsLethal = false;
        ApplyHealing(payload.Target, payload.Value);

        // Destroyed entities compare as false and are dropped before the split.
        SetSpoons(GetSpoons().Where((x) => x).ToList());

        var otherHeroes = GetSpoons().Where((x) => x != payload.Target);
        // A hit of 100 becomes 50 on the target. With three other spoon holders, each takes about
        // 16.7 and receives the same amount as healing over time.
        var knifeDamage = payload.Value / otherHeroes.Count();

        foreach (var hero in otherHeroes)
        {
            hero.GetComponent<Health>().TakeDamage(new DamagePayload(payload)
            {
                Value = knifeDamage
            });

            ApplyHealing(hero, knifeDamage);
        }

        // The flag is set only after the loop, so the split damage is not caught by the same-frame
        // branch.
        sameFrame = true;
        StartCoroutine(EndSameFrame());
        return payload;
    }

    IEnumerator EndSameFrame()
    {
        // Waiting one frame clears the flag.
        yield return null;
        sameFrame = false;
    }

    void ApplyHealing(EntityController target, float value)
    {
        // A value of 30 gives a HealValue of 10 with a Duration of 3, and scoreOwner is passed as
        // the source.
        target.GetComponent<BuffController>().ReceiveBuff(new HealOverTimeBuff
        {
            HealValue = new AttributeValue(value/3f, 0f),
            Duration = 3f,
            Id = "dirtySpoonHeal",
            Sprite = buffSprite
        }, scoreOwner);
    }
}
