/*
 * Pet movement that chases the closest enemy, falls back to circling near the king, and flees
 * briefly after taking damage. Update rescans every 0.2 seconds and steers toward the target plus
 * an offset. While a flee is on, Update does nothing and RunRoutine steers toward a flee point.
 * Update resumes when that point is reached or after MaxTimer's 5 seconds. stillRunningAway then
 * keeps Update from halting the run coroutine until a new target is picked or the point is
 * reached. A new flee needs 3 seconds since the previous one started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utility;

public class PetKitingMovement : MovementOperator
{
    //variables
    [SerializeField] private float searchRadius = 30f;
    [SerializeField] private float stopRadius = 1f;
    /// <summary>
    /// Serves both as the radius in which an enemy triggers a flee and as the distance to the flee
    /// point.
    /// </summary>
    private float dangerRadius = 3f;

    //references
    EntityController entity;
    Health health;
    GraphicsContainer graphicsContainer;
    private Transform myTransform;

    //local variables
    private float refreshTimer;

    EntityController target;
    private Coroutine maxTimerRef;

    private Coroutine runawayRef;
    private float runawayCooldownTimer;

    /// <summary>
    /// runningAway blocks Update entirely, while stillRunningAway only stops Update from zeroing
    /// movement that RunRoutine may still be driving.
    /// </summary>
    private bool runningAway;
    private bool stillRunningAway;
    //allies
    private float refreshTimerAlly;

    //dinamic
    private float realStopRadius;
    /// <summary>
    /// Added to the target position. It is zero for enemies and a random point within 2.5 units for
    /// the king.
    /// </summary>
    private Vector3 offset;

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
        if (runningAway)
        {
            return;
        }
        //refresh Timer
        if (refreshTimer < Time.time)
        {
            refreshTimer = Time.time + 0.2f;
            //Find target
            FindTarget();
        }
        if (target)
        {
            MoveCaller(target.transform.position + offset);
            return;
        }
        // With no target and no run in progress, the pet stands still.
        if (!stillRunningAway)
        {
            movementController.Move(Vector2.zero);
        }
    }
    /// <summary>
    /// Rotates toward the point, then moves along the transform's right vector. Returns true and
    /// stops once within realStopRadius.
    /// </summary>
    bool MoveCaller(Vector3 targetPosition)
    {
        movementController.Rotate(myTransform.position.DirectionTo(targetPosition));
        //find distance
        var distance = Vector2.Distance(targetPosition, myTransform.position);
        if (target)
        {
            graphicsContainer?.LookAt(target.transform, 0.2f);
        }
        else
        {
            graphicsContainer?.LookAt(targetPosition);
        }

        if (distance < realStopRadius)
        {
            movementController.Move(Vector2.zero);
            return true;
        }
        movementController.Move(myTransform.right);
        return false;
    }
    void FindTarget()
    {
        // When no enemy is within searchRadius, the king may become the target instead.
        if (!TargetSelectionHelper.GetClosestUnitInRadius(myTransform.position, searchRadius, out var enemy, entity.Team))
        {
            FindAlly();
            return;
        }
        this.target = enemy;
        stillRunningAway = false;
        realStopRadius = stopRadius;
        offset = Vector3.zero;
        // This is reached only when Update is active again, for example after MaxTimer expired, so
        // a leftover run coroutine is stopped in favour of the enemy.
        if (runawayRef != null)
        {
            StopCoroutine(runawayRef);
        }
    }

    void FindAlly()
    {
        // The king is re-picked at most every 2 seconds, so the random offset holds steady between
        // picks and the existing target stays meanwhile.
        if (refreshTimerAlly > Time.time)
            return;

        if (!KingController.Instance)
            return;

        target = KingController.Instance.GetComponent<EntityController>();
        stillRunningAway = false;
        realStopRadius = 1f;
        refreshTimerAlly = Time.time + 2f;
        offset = (Random.insideUnitCircle * 2.5f);
    }
    void OnDamageTaken(float damage)
    {
        if (damage <= 0)
        {
            return; //no damage taken
        }
        if (runawayCooldownTimer > Time.time)
        {
            return; //run away has cooldown
        }
        Runaway();
    }
    void Runaway()
    {
        //assess if should runaway or not

        //find a runaway target close to spawner
        var hasTarget = TargetSelectionHelper.GetClosestUnitInRadius(myTransform.position, dangerRadius, out var threat, entity.Team);
        if (!hasTarget)
        {
            //do not run away in closed battles
            return;
        }
        //find direction
        if (runawayRef != null)
        {
            StopCoroutine(runawayRef);
        }
        if (maxTimerRef != null)
        {
            StopCoroutine(maxTimerRef);
        }
        var newTarget = Vector2.zero;
        //get out of the way
        float turnAngle;
        // Picks a random 45 degree turn, clockwise or counter-clockwise, used when a flee point is
        // off screen.
        if (Random.value > 0.5f)
        {
            turnAngle = 45f;
        }
        else
        {
            turnAngle = -45f;
        }
        var rotation = Quaternion.AngleAxis(turnAngle, Vector3.forward);
        Vector3 proposedDirection = (transform.position - threat.transform.position).normalized;
        // Tries up to four directions, starting straight away from the threat and turning 45
        // degrees each time. If none lands on screen, the last point tried, 135 degrees off, is
        // used.
        for (int i = 0; i < 4; i++)
        {
            //check if away from spawners
            var fleeRay = new Ray2D(transform.position, proposedDirection);
            // The flee point is dangerRadius away, beyond the 1 unit stop radius of the run.
            newTarget = fleeRay.GetPoint(dangerRadius);
            if (CombatSpawner.Instance.IsOnScreen(newTarget))
            {
                break;
            }
            proposedDirection = rotation * proposedDirection;
        }
        //start running away
        this.target = null;
        runningAway = true;
        stillRunningAway = true;
        runawayCooldownTimer = Time.time + 3f;
        realStopRadius = 1f;

        runawayRef = StartCoroutine(RunRoutine(newTarget));
        maxTimerRef = StartCoroutine(MaxTimer());
    }

    IEnumerator RunRoutine(Vector3 runTarget)
    {
        while (true)
        {
            var done = MoveCaller(runTarget);
            if (done)
            {
                break;
            }
            yield return null;
        }
        // Reaching the point first cancels the 5 second limit and frees Update at once.
        if (maxTimerRef != null)
        {
            StopCoroutine(maxTimerRef);
        }
        runningAway = false;
        stillRunningAway = false;
    }
    IEnumerator MaxTimer()
    {
        //after x seconds, stop running away even if doesnt reach the target
        yield return new WaitForSeconds(5f);
        // This only releases Update, and RunRoutine keeps steering until it arrives or FindTarget
        // stops it.
        runningAway = false;
    }
}
