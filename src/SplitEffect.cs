/*
 * Effect that runs one of two effect lists, chosen by whether target and owner share a team, then
 * plays a matching ally or enemy sound. The sound comes from the skin data of this object's
 * SkinController by ID. Without skin data, a fallback clip plays at half effect volume.
 * LoadAttributes forwards to both lists, so whichever branch runs has its attributes loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class SplitEffect: EffectBase
{
    [FormerlySerializedAs("AlliedEffects")] [SerializeField] private List<EffectBase> alliedEffects;

    [FormerlySerializedAs("EnemyEffects")] [SerializeField] private List<EffectBase> enemyEffects;

    [FormerlySerializedAs("AlliedSFX")] [SerializeField] private AudioClip alliedSFX; // Deprecated to allow SkinData audio clips
    [SerializeField] private string alliedSFX_ID = "ally";

    [FormerlySerializedAs("EnemySFX")] [SerializeField] private AudioClip enemySFX; // Deprecated to allow SkinData audio clips
    [SerializeField] private string enemySFX_ID = "enemy";

    private SkinController skinController;

    private void Awake()
    {
        skinController = gameObject.GetComponentPlugged<SkinController>();
    }

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null)
    {
        if (!target)
            return;

        // owner is read without a check, so callers must pass one whenever target is set.
        if (target.Team == owner.Team)
        {
            foreach (var alliedEffect in alliedEffects)
            {
                alliedEffect.Activate(target, owner, activator);
            }

            var skinData = skinController.GetSkinData();

            // With skin data, the clip and volume come from its "ally" entry by default; otherwise
            // the serialized clip is used.
            if (skinData)
            {
                var SFX = skinData.GetSFX(alliedSFX_ID);
                Audio.SoundManager.Play(SFX.AudioClip, SFX.Volume * AudioVolumes.EffectVolume);
            }
            else
                Audio.SoundManager.Play(alliedSFX, 0.5f * AudioVolumes.EffectVolume);
        }
        else
        {
            foreach (var enemyEffect in enemyEffects)
            {
                enemyEffect.Activate(target, owner, activator);
            }

            var skinData = skinController.GetSkinData();

            if (skinData)
            {
                var SFX = skinData.GetSFX(enemySFX_ID);
                Audio.SoundManager.Play(SFX.AudioClip, SFX.Volume * AudioVolumes.EffectVolume);
            }
            else
                Audio.SoundManager.Play(enemySFX, 0.5f * AudioVolumes.EffectVolume);
        }
    }

    /// <summary>
    /// Both lists are loaded because the team branch is only known at activation.
    /// </summary>
    public override void LoadAttributes(AttributeController attributeController)
    {
        foreach (var alliedEffect in alliedEffects)
        {
            alliedEffect.LoadAttributes(attributeController);
        }

        foreach (var enemyEffect in enemyEffects)
        {
            enemyEffect.LoadAttributes(attributeController);
        }
    }
}
