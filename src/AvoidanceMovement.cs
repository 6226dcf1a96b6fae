/*
 * Steers an entity so that it keeps a set distance from the nearest enemy, and makes it flee
 * sideways when it is about to leave the screen or, optionally, when it is hurt. Update picks the
 * target again every 0.2 seconds and then steers toward it or away from it through MoveCaller.
 * Runaway starts two coroutines that race each other: RunRoutine ends the flight on arrival and
 * MaxTimer ends it after five seconds. While runningAway is set, Update leaves all steering to
 * those coroutines.
 */
using System.Collections;
using UnityEngine;
using Utility;

public class AvoidanceMovement : MovementOperator
{
	[SerializeField]
	private float maxAvoidanceRange = 4f;

	[SerializeField]
	private bool runOnDamageTaken;

	private EntityController entity;

	private Health health;

	private EntityController targetEntity;

	private float searchRadius = 30f;

	/// <summary>
	/// Creates a dead band just outside maxAvoidanceRange where the entity holds still, so it does
	/// not flip back and forth between fleeing and approaching.
	/// </summary>
	private float avoidanceRangeBuffer = 0.5f;

	private float damageTakenMoveDistance = 3f;

	private bool runningAway;

	/// <summary>
	/// When true, MoveCaller faces and walks directly away from its target instead of toward it.
	/// </summary>
	private bool moveInReverse = true;

	private GraphicsContainer graphicsContainer;

	private Transform myTransform;

	private float refreshTimer;

	private Coroutine runawayRef;

	private Coroutine maxTimerRef;

	/// <summary>
	/// Holds the time before which no new runaway may start, and it also gates the off-screen
	/// trigger.
	/// </summary>
	private float runawayCooldownTimer;

	protected override void Awake()
	{
		base.Awake();
		entity = gameObject.GetComponentPlugged<EntityController>();
		health = gameObject.GetComponentPlugged<Health>();
		graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
		myTransform = entity.transform;
	}

	private void OnEnable()
	{
		health.OnChangedEvent += OnDamageTaken;
	}

	private void OnDisable()
	{
		health.OnChangedEvent -= OnDamageTaken;
	}

	private void Update()
	{
		if (!runningAway)
		{
			if (refreshTimer < Time.time)
			{
				refreshTimer = Time.time + 0.2f;
				FindEnemy();
			}
			if ((bool)targetEntity)
			{
				MoveCaller(targetEntity.transform.position);
			}
			else
			{
				movementController.Move(Vector2.zero, 0f);
			}
		}
	}

	/// <summary>
	/// Turns toward the target, or away from it when reversing, and then moves along the entity's
	/// facing. It returns true within one unit of the target, which is how RunRoutine detects
	/// arrival.
	/// </summary>
	private bool MoveCaller(Vector3 targetPos)
	{
		movementController.Rotate((float)(moveInReverse ? (-1) : 1) * Extensions.DirectionTo(myTransform.position, targetPos));
		graphicsContainer?.LookAt(myTransform.position + (float)(moveInReverse ? (-1) : 1) * (targetPos - myTransform.position));
		movementController.Move(myTransform.right);
		// Checks a point 1.5 units ahead of the facing, so a flight starts before the entity
		// crosses the screen edge.
		if (!CombatSpawner.Instance.IsOnScreen(myTransform.right * 1.5f + myTransform.position) && runawayCooldownTimer <= Time.time)
		{
			Runaway();
		}
		return Vector2.Distance(targetPos, myTransform.position) < 1f;
	}

	private bool FindEnemy()
	{
		if (TargetSelectionHelper.GetClosestUnitInRadius(myTransform.position, searchRadius, out targetEntity, entity.Team, false))
		{
			// With the default range of 4, an enemy at 3 is fled from and an enemy at 4.2 falls in
			// the band and is dropped, so Update stops moving. An enemy at 5 is approached.
			float distance = Vector2.Distance(targetEntity.transform.position, myTransform.position);
			if (distance <= maxAvoidanceRange)
			{
				moveInReverse = true;
			}
			else if (distance < maxAvoidanceRange + avoidanceRangeBuffer)
			{
				targetEntity = null;
			}
			else
			{
				moveInReverse = false;
			}
			return true;
		}
		return false;
	}

	private void OnDamageTaken(float damage)
	{
		// Fires only on positive damage, once the cooldown has passed, and while no enemy is being
		// tracked.
		if (runOnDamageTaken && !(damage <= 0f) && !(runawayCooldownTimer > Time.time) && !(targetEntity != null))
		{
			Runaway();
		}
	}

	private void Runaway()
	{
		if (!TargetSelectionHelper.GetClosestUnitInRadius(myTransform.position, searchRadius, out var closestEnemy, entity.Team, false))
		{
			return;
		}
		// Stops any flight already in progress so that only one pair of coroutines drives the
		// movement.
		if (runawayRef != null)
		{
			StopCoroutine(runawayRef);
		}
		if (maxTimerRef != null)
		{
			StopCoroutine(maxTimerRef);
		}
		Vector2 runTarget = Vector2.zero;
		// A 45 degree turn whose side is chosen at random. Applying it twice turns the away vector
		// by 90 degrees.
		Quaternion sideTurn = Quaternion.AngleAxis((!(Random.value <= 0.5f)) ? 45f : (-45f), Vector3.forward);
		Vector3 awayDirection = (transform.position - closestEnemy.transform.position).normalized;
		awayDirection = sideTurn * awayDirection;
		awayDirection = sideTurn * awayDirection;
		// Tries a point three units out at 90 degrees and then at 135 degrees. If neither point is
		// on screen, the 135 degree point is used.
		for (int i = 0; i < 2; i++)
		{
			Ray2D ray2D = new Ray2D(transform.position, awayDirection);
			runTarget = ray2D.GetPoint(damageTakenMoveDistance);
			if (CombatSpawner.Instance.IsOnScreen(runTarget))
			{
				break;
			}
			awayDirection = sideTurn * awayDirection;
		}
		targetEntity = null;
		runningAway = true;
		moveInReverse = false;
		runawayCooldownTimer = Time.time + 3f;
		runawayRef = StartCoroutine(RunRoutine(runTarget));
		maxTimerRef = StartCoroutine(MaxTimer());
	}

	private IEnumerator RunRoutine(Vector3 runTarget)
	{
		while (true)
		{
			if (MoveCaller(runTarget))
			{
				break;
			}
			yield return null;
		}
		if (maxTimerRef != null)
		{
			StopCoroutine(maxTimerRef);
		}
		runningAway = false;
	}

	private IEnumerator MaxTimer()
	{
		yield return new WaitForSeconds(5f);
		// Cuts off a flight that has not arrived within five seconds.
		StopCoroutine(runawayRef);
		runningAway = false;
	}
}
