/*
 * Applies its effects to the party member paired opposite this entity's party data position. Start
 * maps 0 and 2 to each other, 1 and 3 to each other, and 4 to itself; anything else gives -1.
 * TrySkill finds that partner, loads attributes into each effect, and activates it on the partner.
 * Outside duel mode the partner comes from the party pairing list, or is the king for position 4.
 * In duel mode it comes from the team's DuelSpawner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wicked;

public class TargetPartyInverseSkill : BaseSkill
{
    [SerializeField] List<EffectBase> effects = new List<EffectBase>();
    [SerializeField] bool emptyTargetsKing;

    int partner = -1;
    EntityController entityController;
    AttributeController attributeController;

    DuelSpawner duelSpawner;

    private void Awake()
    {
        entityController = gameObject.GetComponentPlugged<EntityController>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }

    protected override void Start()
    {
        base.Start();

        var dataPosition = entityController.GetPartyDataPosition();
        if (dataPosition == -1) return;

        partner = dataPosition switch
        {
            0 => 2,
            1 => 3,
            2 => 0,
            3 => 1,
            4 => 4,
            _ => -1,
        };

        // The spawner is cached only in duel mode, the only mode in which GetPartnerDuel reads it.
        if (DuelProgressManager.IsGameModeDuel)
        {
            duelSpawner = DuelSpawnerHub.GetDuelSpawner(entityController.OriginalTeam);
        }
    }

    public override bool TrySkill(out float cooldown)
    {
        cooldown = 0f;

        var target = GetPartner();
        // Without a partner, no effect runs, no event fires and the result is false.
        if (!target) return false;

        foreach (var effect in effects)
        {
            effect.LoadAttributes(attributeController);
            effect.Activate(target, entityController, gameObject);
        }

        OnSkillActivated?.Invoke();
        return true;
    }

    public EntityController GetPartner()
    {
        if (!DuelProgressManager.IsGameModeDuel)
        {
            return GetPartnerStandard();
        }

        return GetPartnerDuel();
    }

    EntityController GetPartnerStandard()
    {
        if (partner == -1) return null;

        EntityController target = null;

        if (partner != 4)
        {
            // Takes the first pairing whose first item equals the partner slot; its third item is
            // the target entity.
            var candidates = PartyController.Instance.PartyPairingList.Where((pairing) => pairing.Item1 == partner).ToList();

            if (!candidates.IsEmpty())
            {
                target = candidates[0].Item3;
            }
        }

        // With emptyTargetsKing set, an empty partner slot falls back to the king.
        if (partner == 4 || (!target && emptyTargetsKing))
        {
            target = KingController.Instance?.GetComponent<EntityController>();
        }

        return target;
    }

    EntityController GetPartnerDuel()
    {
        if (partner == -1) return null;

        return duelSpawner.GetSpawnedHeroAtPosition(partner);
    }
}
