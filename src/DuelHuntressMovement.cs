/*
 * Drives a trap-setting unit that hunts enemies and halts to cast. Its home point is the closer of
 * the two points at x = 1.5 or x = -1.5, and it moves to wherever its last melee hit happened.
 * Every 0.2 seconds it chases the nearest enemy within 30 units, and it wanders near home when it
 * finds none. Cooldown events switch a stop flag on and off, and each cooldown reset counts as one
 * trap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility;

public class DuelHuntressMovement : MovementOperator
{
	[SerializeField]
	private CooldownLegoSkill cooldownLegoSkill;

	[SerializeField]
	private BaseSkill meleeSkill;

	private EntityController entityController;

	private GraphicsContainer graphicsContainer;

	private Transform myTransform;

	private Vector2 nestPos;

	private Vector2 movingPos;

	/// <summary>
	/// When set, the unit follows the target's live position rather than the stored movingPos.
	/// </summary>
	private Transform movingTarget;

	private List<Vector2> spawnPoints = new List<Vector2>
	{
		new Vector2(1.5f, 0f),
		new Vector2(-1.5f, 0f)
	};

	private float searchRadius = 30f;

	private float stopRadius = 0.1f;

	private float refreshTimer;

	private float refreshTimerAlly;

	private bool stopToCastFlag;

	/// <summary>
	/// Below trapsToForceMelee, only enemies carrying the HuntressHunted buff are chased.
	/// </summary>
	private int trapsSet;

	private int trapsToForceMelee = 3;

	private float randomVariant = 1.25f;

	protected override void Awake()
	{
		base.Awake();
		entityController = gameObject.GetComponentPlugged<EntityController>();
		graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
		myTransform = entityController.transform;
	}

	private void OnEnable()
	{
		cooldownLegoSkill.OnCooldownReset += StopToCast;
		cooldownLegoSkill.OnCooldownEnter += EnableMovement;
		meleeSkill.OnSkillActivated += OnMeleeAttack;
	}

	private void OnDisable()
	{
		cooldownLegoSkill.OnCooldownReset -= StopToCast;
		cooldownLegoSkill.OnCooldownEnter -= EnableMovement;
		meleeSkill.OnSkillActivated -= OnMeleeAttack;
	}

	private void Start()
	{
		nestPos = (from x in spawnPoints
			orderby Vector2.Distance(x, myTransform.position)
			select x).First();
	}

	private void Update()
	{
		if (stopToCastFlag)
		{
			movementController.Move(Vector2.zero, 0f);
			return;
		}
		if (refreshTimer < Time.time)
		{
			refreshTimer = Time.time + 0.2f;
			if (!FindEnemy())
			{
				FindNest();
			}
		}
		MoveCaller((bool)movingTarget ? movingTarget.position : (Vector3)movingPos);
	}

	private void MoveCaller(Vector3 target)
	{
		movementController.Rotate(Extensions.DirectionTo(myTransform.position, target));
		if (Vector2.Distance(target, myTransform.position) < stopRadius)
		{
			movementController.Move(Vector2.zero, 0f);
		}
		else
		{
			movementController.Move(myTransform.right);
		}
		graphicsContainer?.LookAt(target);
	}

	private bool FindEnemy()
	{
		movingTarget = null;
		if (!TargetSelectionHelper.GetAllUnitsInRadius(myTransform.position, searchRadius, out var allUnitsInRadius, entityController.Team, false, false))
		{
			return false;
		}
		// After three resets, or as soon as any enemy is seen with the buff, trapsSet reaches 3
		// and every enemy becomes a valid target.
		if (trapsSet < trapsToForceMelee)
		{
			allUnitsInRadius = allUnitsInRadius.Where(delegate(EntityController x)
			{
				BuffController buffController = x.GetComponent<BuffController>();
				BuffBase ret;
				bool result = (bool)buffController && buffController.TryGetBuff("HuntressHunted", out ret);
				if (result)
				{
					// Side effect inside the filter. Because ToList evaluates every enemy, one
					// buffed enemy opens targeting for all later searches.
					trapsSet = trapsToForceMelee;
				}
				return result;
			}).ToList();
		}
		Transform nearest = (from x in allUnitsInRadius
				select x.transform).OrderBy((Transform x) => Vector2.Distance(x.position, transform.position)).FirstOrDefault();
		if (!nearest)
		{
			return false;
		}
		movingPos = nearest.position;
		movingTarget = nearest;
		// Stops one unit away from an enemy but only 0.1 units away from a wander point.
		stopRadius = 1f;
		return true;
	}

	private void FindNest()
	{
		if (!(refreshTimerAlly > Time.time))
		{
			refreshTimerAlly = Time.time + 2f;
			// Wanders within 1.25 units of home, choosing a new point at most every two seconds.
			movingPos = nestPos + UnityEngine.Random.insideUnitCircle * randomVariant;
			stopRadius = 0.1f;
		}
	}

	private void StopToCast()
	{
		stopToCastFlag = true;
		trapsSet++;
	}

	private void EnableMovement(float duration)
	{
		stopToCastFlag = false;
		refreshTimerAlly = 0f;
		refreshTimer = 0f;
	}

	private void OnMeleeAttack()
	{
		// Moves home to the spot of each melee swing, so later wandering stays where the fight is.
		nestPos = myTransform.position;
	}
}
