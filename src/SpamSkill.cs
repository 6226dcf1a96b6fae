/*
 * Skill that launches a single projectile toward a random point within Range of the caster each
 * time it is used. The projectile gets a random sprite, a tint and a lifetime, and the caster may
 * turn and animate toward the point. A sound picked at random from the skin's IDs plays
 * afterwards. SkinController is resolved in Awake for that sound.
 */
using UnityEngine;

public class SpamSkill : ProjectileSkill
{
    // parameters
    [SerializeField] private float duration = 5f;
    [SerializeField] private Color projectileTint = Color.white;

    [SerializeField] private bool lookAtTarget = true;

    [SerializeField] private AudioClip[] spamSFX;
    [SerializeField] private string[] spamSFX_IDs;

    private SkinController skinController;

    protected override void Awake()
    {
        base.Awake();

        skinController = gameObject.GetComponentPlugged<SkinController>();
    }

    public override bool TrySkill(out float cooldown)
    {
        // The cooldown is computed from the cooldown attribute and returned through the out value.
        cooldown = AttributeController.CalculateCooldown(CooldownAttribute);

        // insideUnitCircle scaled by Range gives a point up to Range away from the caster, in any
        // direction.
        Vector2 selectedPosition = Random.insideUnitCircle * Range + (Vector2)transform.position;

        var projectile = Instantiate(DummyProjectilePrefab, transform.position, Quaternion.identity, null);
        projectile.gameObject.SetActive(true);

        // Attributes are loaded after the projectile exists and before Launch passes on the
        // effects.
        LoadAttributes();

        if (ProjectileSprites.Length > 0)
        {
            projectile.SetSprite(ProjectileSprites[Random.Range(0, ProjectileSprites.Length)]);
        }

        projectile.SetColor(projectileTint);

        projectile.Launch(selectedPosition, Entity, ProjectileEffects, Move?.GetMove(), Targeter?.GetTargeter());

        var timer = projectile.GetComponent<ProjectileExpirationTimer>();

        // Only projectiles with an expiration timer get the custom duration.
        if (timer)
            timer.SetUp(duration);

        if (lookAtTarget)
        {
            GraphicsContainer.LookAt(selectedPosition, false);
            GraphicsContainer.AttackAnimation();
        }

        OnSkillActivated?.Invoke();

        // The sound comes from the skin's SFX for a random ID, scaled by the bard volume.
        SkinSFX SFX = skinController.GetSkinData().GetSFX(spamSFX_IDs.Random());
        Audio.SoundManager.Play(SFX.AudioClip, SFX.Volume * AudioVolumes.BardVolume);

        // Every call reports success.
        return true;
    }
}
