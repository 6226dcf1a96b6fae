/*
 * Moves a unit that collects scrap and then halts to cast a skill. Every 0.2 seconds it targets
 * the nearest tagged scrap within five units while armor is below 2. Otherwise it wanders around
 * the closer of two fixed points, and that wander point is chosen again at most every two seconds.
 * Events from the cooldown skill switch a stop flag on and off, and the unit holds still only
 * while that flag is set and armor is at least 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility;

public class DuelArtificerMovement : MovementOperator
{
	[SerializeField]
	private CooldownLegoSkill cooldownLegoSkill;

	private float searchRadius = 5f;

	private float stopRadius = 0.1f;

	private float refreshTimer;

	private float refreshTimerAlly;

	private bool stopToCastFlag;

	private EntityController entityController;

	private AttributeController attributeController;

	private GraphicsContainer graphicsContainer;

	private Transform myTransform;

	private Vector2 movingPos;

	/// <summary>
	/// Radius of the random offset added around the chosen point.
	/// </summary>
	private float randomVariant = 1f;

	private List<Vector2> spawnPoints = new List<Vector2>
	{
		new Vector2(2.5f, 0f),
		new Vector2(-2.5f, 0f)
	};

	protected override void Awake()
	{
		base.Awake();
		entityController = gameObject.GetComponentPlugged<EntityController>();
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
		graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
		myTransform = entityController.transform;
	}

	private void OnEnable()
	{
		cooldownLegoSkill.OnCooldownReset += StopToCast;
		cooldownLegoSkill.OnCooldownEnter += EnableMovement;
	}

	private void OnDisable()
	{
		cooldownLegoSkill.OnCooldownReset -= StopToCast;
		cooldownLegoSkill.OnCooldownEnter -= EnableMovement;
	}

	private void Update()
	{
		// Setting the flag alone does not stop the unit: with armor at 1 it keeps collecting scrap
		// even while it waits to cast.
		if (stopToCastFlag && HasArmorForTurret())
		{
			movementController.Move(Vector2.zero, 0f);
			return;
		}
		if (refreshTimer < Time.time)
		{
			refreshTimer = Time.time + 0.2f;
			if (!FindScrap())
			{
				FindNest();
			}
		}
		MoveCaller(movingPos);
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

	private bool FindScrap()
	{
		// Returns false without searching once armor reaches 2, so Update falls back to FindNest.
		if (HasArmorForTurret() || !TargetSelectionHelper.GetAllSkillsInRadius(myTransform.position, searchRadius, out var allSkillsInRadius, -1, false))
		{
			return false;
		}
		EntityController scrap = allSkillsInRadius.Where((EntityController x) => x.IsOfTag("artificerscrap")).OrderBy((EntityController x) => Vector2.Distance(x.transform.position, transform.position)).FirstOrDefault();
		if (!scrap)
		{
			return false;
		}
		movingPos = scrap.transform.position;
		return true;
	}

	private void FindNest()
	{
		if (!(refreshTimerAlly > Time.time))
		{
			refreshTimerAlly = Time.time + 2f;
			// Picks whichever of the points at x = 2.5 or x = -2.5 is closer, then adds an offset
			// of up to one unit.
			Vector2 nearestSpawn = (from x in spawnPoints
				orderby Vector2.Distance(x, myTransform.position)
				select x).First();
			movingPos = nearestSpawn + UnityEngine.Random.insideUnitCircle * randomVariant;
		}
	}

	private void StopToCast()
	{
		stopToCastFlag = true;
	}

	/// <summary>
	/// Clearing both timers makes the next Update choose a target right away instead of waiting up
	/// to two seconds.
	/// </summary>
	private void EnableMovement(float duration)
	{
		stopToCastFlag = false;
		refreshTimerAlly = 0f;
		refreshTimer = 0f;
	}

	private bool HasArmorForTurret()
	{
		return attributeController.GetAttribute("armor").Value >= 2f;
	}
}
