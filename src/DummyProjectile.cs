/*
 * Drives a projectile. Awake sets a still, single-target default; Launch stores owner, team and
 * effects and swaps in the given or a straight mover, which FixedUpdate then steps. Each trigger
 * contact, an external HitSomething call, or leaving the camera view asks the targeter whether
 * this counts as a hit; on a hit it spawns particles, plays its sound and destroys itself. Effects
 * reach targets only through TriggerEffects.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;

public class DummyProjectile : MonoBehaviour, IProjectileEntity
{
    [SerializeField] GameObject hitParticles;
    [SerializeField] AudioClip hitSFX;
    [SerializeField][Range(0,1)] float hitSFXVolume = 1;
    [SerializeField] SpriteRenderer spriteRenderer;
    [SerializeField] Color mainColor;
    [SerializeField] bool partColorOverride;

    [SerializeField] List<EffectBase> effects = new List<EffectBase>();
    public EntityController TargetEntity;
    public ProjectileMove move;
    public ProjectileTargeter targeter;

    private EntityController projectileOwner;
    public Rigidbody2D RigidBody { get; set; }
    public EntityController Entity { get; set; }

    private DG.Tweening.Sequence playingSequence;

    private void Awake()
    {
        Entity = this.GetComponent<EntityController>();
        RigidBody = this.GetComponent<Rigidbody2D>();
        // A serialized renderer wins; otherwise the one on this object is used.
        spriteRenderer = (!!spriteRenderer ? spriteRenderer : this.GetComponent<SpriteRenderer>());
        move = new NoMove();
        targeter = new SingleTargeter();
    }

    private void FixedUpdate()
    {
        move.MoveUpdate();
    }

    private void Update()
    {
        // Check if projectile is within the visible area of the camera, if not kill it
        if (GMTK.Utilities.HelperExtras.IsInsideCameraViewport(transform.position))
            return;

        // Off screen the targeter is asked with no collider; if it reports a hit, the projectile
        // ends with no target colour for its particles.
        if (targeter.CheckHit(null, projectileOwner, this))
        {
            FeedbackParticles(null);
            Die();
        }
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
        if (targeter.CheckHit(other, projectileOwner, this))
        {
            FeedbackParticles(other.GetComponent<EntityController>());
            Die();
        }
    }

    /// <summary>
    /// Also checked each physics step while overlapping, so a contact rejected on entry can still
    /// count later.
    /// </summary>
    protected void OnTriggerStay2D(Collider2D other)
    {
        if (targeter.CheckHit(other, projectileOwner, this))
        {
            FeedbackParticles(other.GetComponent<EntityController>());
            Die();
        }
    }

    /// <summary>
    /// Effects are appended to the serialized list, not replaced; without a mover StraightMove(6)
    /// is used, and without a targeter a new SingleTargeter.
    /// </summary>
    public void Launch(Vector3 target, EntityController owner, List<EffectBase> effects, ProjectileMove newMove = null, ProjectileTargeter newTargeter = null)
    {
        projectileOwner = owner;
        Entity.LinkTeam(owner);
        this.effects.AddRange(effects);
        targeter = newTargeter ?? new SingleTargeter();
        move = newMove ?? new StraightMove(6);        
        move.Move(target, this);
    }
    
    /// <summary>
    /// Keeps the target entity but aims at its position at launch time.
    /// </summary>
    public void Launch(EntityController target, EntityController owner, List<EffectBase> effects, ProjectileMove newMove = null, ProjectileTargeter newTargeter = null)
    {
        TargetEntity = target;
        Launch(target.transform.position, owner, effects, newMove, newTargeter);
    }

    public void TriggerEffects(EntityController target)
    {
        foreach (var effect in effects)
        {
            effect.Activate(target, projectileOwner, this.gameObject);
        }
    }

    public void SetSprite(Sprite newSprite)
    {
        spriteRenderer.sprite = newSprite;
    }

    public void SetColor(Color newColor)
    {
        spriteRenderer.color = newColor;
    }

    protected virtual void Die()
    {
        if (!!hitSFX)
        {
            // The clip's volume is scaled by the global effect volume, e.g. 0.5 × 0.8 gives 0.4.
            Audio.SoundManager.Play(hitSFX, hitSFXVolume * AudioVolumes.EffectVolume, false);
        }
        Destroy(this.gameObject);
    }

    private void FeedbackParticles(EntityController target)
    {
        if (!!hitParticles)
        {
            GameObject newParticles = Instantiate(hitParticles, this.transform.position, Quaternion.identity);
            ParticleSystem particles = newParticles.GetComponent<ParticleSystem>();
            if (!!particles)
            {
                var particleMain = particles.main;
                // Colour precedence: the fixed mainColor override, then the hit entity's
                // GraphicsContainer MainColor, else the particle prefab's own colour.
                if (partColorOverride)
                {
                    particleMain.startColor = mainColor;
                }
                else if (!!target)
                {
                    particleMain.startColor = target.gameObject.GetComponent<GraphicsContainer>().MainColor;
                }
            }
            newParticles.SetActive(true);
        }
    }

    public void HitSomething(Collider2D other)
    {
        if (!targeter.CheckHit(other, projectileOwner, this))
        {
            return;
        }
        // A null collider is accepted when the targeter allows it: no particles, but the
        // projectile still dies.
        if (!!other)
        {
            FeedbackParticles(other.GetComponent<EntityController>());
        }
        Die();
    }

    public void PlaySequence(Sequence sequence)
    {
        playingSequence = sequence;
        playingSequence.Play();
    }

    private void OnDestroy()
    {
        // Kills a sequence still playing so it does not keep tweening a destroyed object.
        if (playingSequence != null)
            playingSequence.Kill();
    }
}
