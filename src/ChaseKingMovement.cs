/*
 * Steers its entity toward the entity on KingController.Instance every frame. Without a target, it
 * stands still and looks for the king again on each Update. With a target, it turns toward it,
 * walks until within stopRadius, and turns the graphics toward it.
 */
using UnityEngine;
using Utility;

public class ChaseKingMovement : MonoBehaviour
{
    [SerializeField]
    private float stopRadius = 1f;
    private EntityController entity;
    private GraphicsContainer graphicsContainer;
    private MovementController movementController;
    private Transform myTransform;
    private EntityController target;

    private void Awake()
    {
        movementController = gameObject.GetComponentPlugged<MovementController>();
        entity = gameObject.GetComponentPlugged<EntityController>();
        graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();

        myTransform = entity.transform;
    }

    private void Start()
    {
        FindKing();
    }

    private void Update()
    {
        if (!target)
        {
            movementController.Move(Vector2.zero);
            FindKing();
        }
        else
        {
            MoveCaller(target.transform);
        }
    }

    private void FindKing()
    {
        var myKing = KingController.Instance;
        if (myKing)
        {
            target = myKing.GetComponent<EntityController>();
        }
    }

    private void MoveCaller(Transform target)
    {
        // Movement uses myTransform.right, so the entity advances along whatever facing Rotate has
        // given it, not straight at the target.
        movementController.Rotate(myTransform.position.DirectionTo(target.position));
        // The distance is measured in the XY plane only.
        if (Vector2.Distance(target.position, myTransform.position) < stopRadius)
        {
            movementController.Move(Vector2.zero);
        }
        else
        {
            movementController.Move(myTransform.right);
        }

        graphicsContainer.LookAt(target, 0.2f);
    }
}
