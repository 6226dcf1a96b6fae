/*
 * Waits for the entity to stay still for stillDelay seconds, then fires a start effect and keeps
 * casting a skill, waiting for each returned cooldown between casts. A move event restarts the
 * wait and stops the repeated casts. A slow buff is added after 20 percent of the wait.
 */
using System.Collections;
using UnityEngine;

public class KeepCastingAfterStillLego : MonoBehaviour {
	[SerializeField] private float stillDelay = 3f;
	[SerializeField] private BaseSkill castingSkill;
	[SerializeField] private FXEffect onStartEffect;
	private EntityController entityController;
	private MovementController movementController;
	private BuffController buffController;
	private float showDelayPct = 0.2f;
	private Coroutine castingRoutineRef;
	private GenericAttributeBuff slowRef;
	
	private void Awake() {
		entityController = gameObject.GetComponentPlugged<EntityController>();
		movementController = gameObject.GetComponentPlugged<MovementController>();
		buffController = gameObject.GetComponentPlugged<BuffController>();
	}

	private void OnEnable() {
		// Only Lord team entities subscribe to move events. Others start casting once and never
		// reset.
		if (entityController.Team == EnummNamespace.WinTeam.Lord) {
			PlayerInputMovement.OnPlayerMoveInput += ResetCasting;
			movementController.OnMove += ResetCasting;
		}
	}

	private void OnDisable() {
		RemoveSlow();
		if (entityController.Team == EnummNamespace.WinTeam.Lord) {
			PlayerInputMovement.OnPlayerMoveInput -= ResetCasting;
			movementController.OnMove -= ResetCasting;
		}
	}

	private IEnumerator Start() {
		yield return null;
		ResetCasting();
	}

	private void ResetCasting() {
		if(castingRoutineRef != null) StopCoroutine(castingRoutineRef);
		RemoveSlow();
		castingRoutineRef = StartCoroutine(CastingRoutine());
	}

	private IEnumerator CastingRoutine() {
		float timer = stillDelay;

		while (timer > 0f) {
			yield return null;
			timer -= Time.deltaTime;
			float pct = -1 * ((timer - stillDelay) / stillDelay);
			if (pct > showDelayPct) AddSlow();
		}

		// The slow added during the wait stays on while the skill repeats; only ResetCasting or
		// OnDisable removes it.
		onStartEffect?.Activate(null, null);
		while (true) {
			castingSkill.TrySkill(out float cooldown);
			// With a cooldown of 0, the loop tries the skill about once per frame.
			yield return new WaitForSeconds(cooldown);
		}
	}

	private void AddSlow() {
		if(slowRef != null) return;
		slowRef = new GenericAttributeBuff {
			Id = "CastOnStillSlow",
			AttributeKey = "mSlow",
			AttributeValue = new AttributeValue(0, 10),
			Duration = -1
		};
		buffController.ReceiveBuff(slowRef, entityController);
	}
	
	private void RemoveSlow() {
		if(slowRef == null) return;
		buffController.RemoveBuff("CastOnStillSlow");
		slowRef = null;
	}
}
