/*
 * Fires a skill after its entity has stayed still for a set duration. A coroutine counts down,
 * faster with the "cdr" attribute, and fills a casting bar. Once past 20 percent it plays a sound
 * once and applies a movement slow buff. When the countdown ends it triggers the next skill,
 * starts the optional cooldown and raises OnActivated. Move events and cooldown resets restart the
 * wait, and Disable and Enable gate it through canCast.
 */
using System;
using System.Collections;
using UnityEngine;

public class CastOnStillLego : MonoBehaviour {
	[SerializeField] private float duration = 2;
	[SerializeField] private CooldownLegoSkill cooldownLego;
	[SerializeField] private bool scalesWithHaste = true;
	[SerializeField] private BaseSkill nextSkill;
	[SerializeField] private bool useCastingBar = true;
	[SerializeField] private AudioClip startStillSFX;
	[SerializeField, Range(0f, 1f)] private float sfxVolume = 1f;

	private bool canCast = true;
	
	private float showDelayPct = 0.2f;
	private AttributeValue hasteValue = new();
	
	private CastingBar castingBar;
	private MovementController movementController;

	public Action OnActivated;
	
	private Coroutine castingRoutineRef;
	private AttributeController attributeController;
	private EntityController entityController;
	private BuffController buffController;
	private GenericAttributeBuff slowRef;
	private bool frameMoved;

	private bool soundCooldown = true;

	private void Awake() {
		entityController = gameObject.GetComponentPlugged<EntityController>();
		castingBar = gameObject.GetComponentPlugged<CastingBar>();
		movementController = gameObject.GetComponentPlugged<MovementController>();
		
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
		buffController = gameObject.GetComponentPlugged<BuffController>();
	}

	// Event subbers n' unsubbers
	private void OnEnable() {
		if (scalesWithHaste) attributeController.OnAttributeChange += HasteChanges;
		if (cooldownLego) cooldownLego.OnCooldownReset += StartCasting;
		
		// Only the Lord team outside duel mode subscribes to move events. Other entities restart
		// only on a cooldown reset or on Enable.
		if(DuelProgressManager.IsGameModeDuel || entityController.Team != EnummNamespace.WinTeam.Lord) return;
		PlayerInputMovement.OnPlayerMoveInput += StartCasting;
		movementController.OnMove += StartCasting;
	}

	private void OnDisable() {
		if (scalesWithHaste) attributeController.OnAttributeChange -= HasteChanges;
		if (cooldownLego) cooldownLego.OnCooldownReset -= StartCasting;

		if (useCastingBar) castingBar.SetValue(0);
		RemoveSlow();
		
		if(DuelProgressManager.IsGameModeDuel || entityController.Team != EnummNamespace.WinTeam.Lord) return;
		PlayerInputMovement.OnPlayerMoveInput -= StartCasting;
		movementController.OnMove -= StartCasting;
	}

	private IEnumerator Start() {
		// Waits one frame before reading "cdr" and starting, so other components can finish their
		// own setup.
		yield return null;
		if (scalesWithHaste) {
			hasteValue = attributeController.GetAttribute("cdr");
		}
		
		StartCasting();
	}

	private void StartCasting() {
		if(!canCast) return;
		
		// While the cooldown is still running, no wait starts here; OnCooldownReset calls back in
		// later.
		if (cooldownLego && !cooldownLego.OffCooldown) return;

		if (castingRoutineRef != null) StopCoroutine(castingRoutineRef);
		
		RemoveSlow();
		soundCooldown = true;
		if (useCastingBar) castingBar.SetValue(0);
		castingRoutineRef = StartCoroutine(CastingDelay());
	}

	private IEnumerator CastingDelay() {
		float timer = duration;

		while (timer > 0f) {
			yield return null;
			// Haste speeds up the countdown. With a Mult of 50, each real second removes 1.5
			// seconds, so a duration of 2 ends after about 1.33 seconds.
			timer -= Time.deltaTime * ((100 + hasteValue.Mult) / 100f);
			// pct is the elapsed fraction. With a duration of 2 and a timer of 1.5, pct is
			// -((1.5-2)/2) = 0.25, which passes the 0.2 threshold.
			float pct = -1 * ((timer - duration) / duration);

			if (pct > showDelayPct) {
				if (useCastingBar) castingBar.SetValue(pct);
				// soundCooldown is reset in StartCasting, so the sound plays once per wait.
				if (startStillSFX && soundCooldown) {
					Audio.SoundManager.Play(startStillSFX, sfxVolume * AudioVolumes.EffectVolume);
					soundCooldown = false;
				}
				AddSlow();
			}
		}

		if (useCastingBar) castingBar.SetValue(0);
		nextSkill?.TrySkill(out var _);
		cooldownLego?.EnterCooldown();
		OnActivated?.Invoke();
		RemoveSlow();
	}

	private void HasteChanges(string attName) {
		if (attName != "cdr") return;
		hasteValue = attributeController.GetAttribute("cdr");
	}

	public void Disable() {
		if(castingRoutineRef != null) StopCoroutine(castingRoutineRef);
		canCast = false;
		if(useCastingBar) castingBar.SetValue(0);
		RemoveSlow();
	}
	
	public void Enable() {
		// Unlike StartCasting, this ignores the cooldown state and begins a fresh wait at once.
		if(castingRoutineRef != null) StopCoroutine(castingRoutineRef);
		canCast = true;
		if(useCastingBar) castingBar.SetValue(0);
		castingRoutineRef = StartCoroutine(CastingDelay());
	}

	public bool IsEnabled() => canCast;

	private void RemoveSlow() {
		if(slowRef == null) return;
		buffController.RemoveBuff("CastOnStillSlow");
		slowRef = null;
	}
	
	private void AddSlow() {
		// AddSlow runs every frame past the threshold, but slowRef makes sure the buff is received
		// only once.
		if(slowRef != null) return;
		slowRef = new GenericAttributeBuff {
			Id = "CastOnStillSlow",
			AttributeKey = "mSlow",
			AttributeValue = new AttributeValue(0, 10),
			Duration = -1
		};
		buffController.ReceiveBuff(slowRef, entityController);
	}
}
