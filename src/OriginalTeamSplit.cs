/*
 * An effect that forwards to one of two effect lists by the target's original team: Lord targets
 * get effectsTeamPlayer, all others get effectsTeamEnemy, and a missing target gets nothing.
 * LoadAttributes goes to both lists, so whichever branch runs has its attributes loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class OriginalTeamSplit : EffectBase {
    [SerializeField] private List<EffectBase> effectsTeamPlayer = new List<EffectBase>();
    [SerializeField] private List<EffectBase> effectsTeamEnemy = new List<EffectBase>();

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null) {
        if (!target) return;
        if (target.OriginalTeam == EnummNamespace.WinTeam.Lord) {
            effectsTeamPlayer.ForEach(effect => effect.Activate(target, owner, activator));
        } else {
            effectsTeamEnemy.ForEach(effect => effect.Activate(target, owner, activator));
        }
    }

    public override void LoadAttributes(AttributeController attributeController) {
        effectsTeamPlayer.ForEach(effect => effect.LoadAttributes(attributeController));
        effectsTeamEnemy.ForEach(effect => effect.LoadAttributes(attributeController));
    }
}
