/*
 * Switches a stealth unit between aggressive and passive effect sets, following when the
 * RogueStealth buff is received and removed. In passive mode a timer waits maxPassiveDuration
 * seconds and then tries the stealth skill. Gaining the buff cancels that timer and losing the
 * buff starts it again, and the mode flag keeps each effect set from firing twice in a row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelRogueMovement : MonoBehaviour
{
	[SerializeField]
	private BaseSkill stealthSkill;

	[SerializeField]
	private float maxPassiveDuration = 3f;

	[SerializeField]
	private List<EffectBase> effectsAggressive = new List<EffectBase>();

	[SerializeField]
	private List<EffectBase> effectsPassive = new List<EffectBase>();

	private EntityController entityController;

	private BuffController buffController;

	private string buffId = "RogueStealth";

	private bool aggressiveMode;

	private Coroutine forceCoroutineRef;

	private void Awake()
	{
		entityController = gameObject.GetComponentPlugged<EntityController>();
		buffController = gameObject.GetComponentPlugged<BuffController>();
	}

	private void Start()
	{
		// The unit starts out passive, so the timer is running from the beginning.
		forceCoroutineRef = StartCoroutine(ForceAggressive());
	}

	private void OnEnable()
	{
		buffController.OnBuffReceive += OnBuffReceive;
		buffController.OnBuffRemove += OnBuffRemove;
	}

	private void OnDisable()
	{
		buffController.OnBuffReceive -= OnBuffReceive;
		buffController.OnBuffRemove -= OnBuffRemove;
	}

	private void OnBuffReceive(BuffBase buffBase)
	{
		if (buffBase.Id == buffId)
		{
			SetAggressiveMode();
		}
	}

	private void OnBuffRemove(BuffBase buffBase)
	{
		if (buffBase.Id == buffId)
		{
			SetPassiveMode();
		}
	}

	private void SetAggressiveMode()
	{
		if (!aggressiveMode)
		{
			aggressiveMode = true;
			effectsAggressive.ForEach(delegate(EffectBase x)
			{
				x.Activate(entityController, entityController, gameObject);
			});
			if (forceCoroutineRef != null)
			{
				StopCoroutine(forceCoroutineRef);
				forceCoroutineRef = null;
			}
		}
	}

	private void SetPassiveMode()
	{
		if (aggressiveMode)
		{
			aggressiveMode = false;
			effectsPassive.ForEach(delegate(EffectBase x)
			{
				x.Activate(entityController, entityController, gameObject);
			});
			forceCoroutineRef = StartCoroutine(ForceAggressive());
		}
	}

	private IEnumerator ForceAggressive()
	{
		// This runs before StartCoroutine returns, so forceCoroutineRef still points to any
		// earlier timer, and that timer is stopped here.
		if (forceCoroutineRef != null)
		{
			StopCoroutine(forceCoroutineRef);
		}
		yield return new WaitForSeconds(maxPassiveDuration);
		// The result of the attempt is discarded. If it fails, no new timer starts until the buff
		// is gained and lost again.
		stealthSkill.TrySkill(out var _);
	}
}
