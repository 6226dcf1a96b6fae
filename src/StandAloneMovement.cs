/*
 * Moves an entity toward the closest unit found within searchRadius and stops once it is within
 * stopRadius. The search is refreshed every 0.2 seconds, and the last target is kept in between.
 * Each frame the entity turns toward the target and moves forward, or stands still when there is
 * none.
 */
using UnityEngine;
using Utility;

public class StandAloneMovement : MovementOperator
{
    [SerializeField] private float searchRadius = 30;
    [SerializeField] private float stopRadius = 1f;

    private EntityController entity;
    private EntityController target;
    private GraphicsContainer graphicsContainer;

    private Transform myTransform;

    // refresh
    private float refreshTimer;

    protected override void Awake()
    {
        base.Awake();

        entity = gameObject.GetComponentPlugged<EntityController>();
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();

        myTransform = entity.transform;
    }

    private void Update()
    {
        // refreshTimer starts at 0, so the first Update runs the search.
        if(refreshTimer < Time.time)
        {
            refreshTimer = Time.time + 0.2f;

            // The entity's own team is passed to the search.
            TargetSelectionHelper.GetClosestUnitInRadius(myTransform.position, searchRadius, out target, entity.Team);
        }

        if (target)
        {
            MoveCaller(target.transform);
        }
        else
            movementController.Move(Vector2.zero);
    }

    private void MoveCaller(Transform target)
    {
        // Turning first makes myTransform.right point at the target for the move below.
        movementController.Rotate(myTransform.position.DirectionTo(target.position));

        if (Vector2.Distance(target.position, myTransform.position) < stopRadius)
            movementController.Move(Vector2.zero);
        else
            movementController.Move(myTransform.right);

        graphicsContainer?.LookAt(target, 0.2f);
    }
}
