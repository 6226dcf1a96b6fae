/*
 * Adds a list of extra attribute values to an entity, but only in duel mode. Start sends them
 * through ManualAdd, and other callers can add them to or remove them from any controller.
 */
using System.Collections.Generic;
using UnityEngine;

public class DuelExtraAttributes : MonoBehaviour
{
	[SerializeField]
	private AttributeController attributeController;

	[SerializeField]
	private List<AttKeyValue> attKeyValues = new List<AttKeyValue>();

	[SerializeField]
	private bool tooltipOnly;

	private void Awake()
	{
		if (!DuelProgressManager.IsGameModeDuel)
		{
			return;
		}
		if (!attributeController)
		{
			// Falls back to the AttributeController on the same object when none was assigned.
			attributeController = gameObject.GetComponentPlugged<AttributeController>();
		}
	}

	private void Start()
	{
		if (DuelProgressManager.IsGameModeDuel)
		{
			ManualAdd(attributeController);
		}
	}

	public void ManualAdd(AttributeController targetAttController)
	{
		// Before the controller is initialized, the values go into its starting values, and this
		// happens even when tooltipOnly is set.
		if (!targetAttController.Initialized)
		{
			foreach (AttKeyValue attKeyValue in attKeyValues)
			{
				targetAttController.StartingValuesAdd(attKeyValue);
			}
			return;
		}
		// With tooltipOnly set, an initialized controller gets no live values.
		if (tooltipOnly)
		{
			return;
		}
		foreach (AttKeyValue attKeyValue in attKeyValues)
		{
			targetAttController.AddAttributeValue(attKeyValue);
		}
	}

	public void ManualRemove(AttributeController targetAttController)
	{
		// Only starting values are undone, so this does nothing once the controller is
		// initialized.
		if (!targetAttController.Initialized)
		{
			foreach (AttKeyValue attKeyValue in attKeyValues)
			{
				targetAttController.StartingValuesRemove(attKeyValue);
			}
		}
	}

	public List<AttKeyValue> GetExtraAttributes()
	{
		// Returns the list itself, so any change a caller makes alters what later adds apply.
		return attKeyValues;
	}
}
