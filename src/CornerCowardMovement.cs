/*
 * Sends the entity to the nearest screen corner and fires a set of effects on itself once it gets
 * there. At Start the corners are rebuilt from the spawner's spawn offset, mirrored into all four
 * quadrants. OnEnable runs before Start on the first enable, so the first corner is picked from
 * the default list of plus or minus 7.5 by 3.5.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utility;

public class CornerCowardMovement : MovementOperator
{
	[SerializeField]
	private List<EffectBase> effectsOnArrival = new List<EffectBase>();

	private float stopRadius = 1f;

	private Vector2 corner;

	/// <summary>
	/// These defaults are replaced in Start, and only the first corner choice sees them.
	/// </summary>
	private List<Vector2> corners = new List<Vector2>
	{
		new Vector2(7.5f, 3.5f),
		new Vector2(-7.5f, 3.5f),
		new Vector2(7.5f, -3.5f),
		new Vector2(-7.5f, -3.5f)
	};

	private EntityController entityController;

	private AttributeController attributeController;

	private GraphicsContainer graphicsContainer;

	private Transform myTransform;

	protected override void Awake()
	{
		base.Awake();
		entityController = gameObject.GetComponentPlugged<EntityController>();
		attributeController = gameObject.GetComponentPlugged<AttributeController>();
		graphicsContainer = gameObject.GetComponentPlugged<GraphicsContainer>();
		myTransform = entityController.transform;
	}

	private void Start()
	{
		Vector2 spawnOffset = CombatSpawner.Instance.SpawnOffset;
		corners = new List<Vector2>
		{
			new Vector2(spawnOffset.x, spawnOffset.y),
			new Vector2(0f - spawnOffset.x, spawnOffset.y),
			new Vector2(spawnOffset.x, 0f - spawnOffset.y),
			new Vector2(0f - spawnOffset.x, 0f - spawnOffset.y)
		};
	}

	private void OnEnable()
	{
		corner = ChooseCorner();
	}

	private void Update()
	{
		MoveCaller();
	}

	/// <summary>
	/// Picks the corner with the smallest straight-line distance to the entity's current position.
	/// </summary>
	private Vector2 ChooseCorner()
	{
		return corners.OrderBy((Vector2 x) => Vector2.Distance(x, myTransform.position)).First();
	}

	private bool MoveCaller()
	{
		ChooseCorner();
		movementController.Rotate(Extensions.DirectionTo(myTransform.position, corner));
		float distance = Vector2.Distance(corner, myTransform.position);
		graphicsContainer?.LookAt(corner);
		// Arrival means being within stopRadius (1 unit) of the corner. Because Update calls this
		// every frame, the arrival effects run on each frame the entity stays inside that radius.
		if (distance < stopRadius)
		{
			movementController.Move(Vector2.zero, 0f);
			// Each effect loads its attributes before any effect is activated.
			effectsOnArrival.ForEach(delegate(EffectBase x)
			{
				x.LoadAttributes(attributeController);
			});
			effectsOnArrival.ForEach(delegate(EffectBase x)
			{
				x.Activate(entityController, entityController, gameObject);
			});
			return true;
		}
		movementController.Move(myTransform.right);
		return false;
	}
}
