/*
 * While enabled, points one navigation direction of each listed Selectable at a single target.
 * Moving up from anything in upList lands on the target, and the same holds for the other three
 * lists and their directions. Each original Navigation is recorded as it is overwritten and
 * written back when the component is disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectionFlowSwapper : MonoBehaviour
{
	[SerializeField]
	private List<Selectable> upList = new();

	[SerializeField]
	private List<Selectable> downList = new();

	[SerializeField]
	private List<Selectable> leftList = new();

	[SerializeField]
	private List<Selectable> rightList = new();

	[SerializeField]
	private Selectable selectable;

	private List<(Selectable selectable, Navigation original)> saved = new();

	private void Awake()
	{
		// Without an assigned target, the Selectable on this object is used.
		if (!selectable)
		{
            selectable = GetComponent<Selectable>();
        }
	}

	private void OnEnable()
	{
		foreach (var item in upList)
		{
			// Navigation is a struct, so a copy is edited and assigned back, and the unedited copy
			// is what gets saved.
			var navigation = item.navigation;
			saved.Add((item, navigation));
			navigation.selectOnUp = selectable;
			item.navigation = navigation;
		}
        foreach (var item in downList)
        {
			var navigation = item.navigation;
			saved.Add((item, navigation));
			navigation.selectOnDown = selectable;
			item.navigation = navigation;
        }
        foreach (var item in leftList)
        {
			var navigation = item.navigation;
			saved.Add((item, navigation));
			navigation.selectOnLeft = selectable;
			item.navigation = navigation;
        }
        foreach (var item in rightList)
        {
			var navigation = item.navigation;
			saved.Add((item, navigation));
			navigation.selectOnRight = selectable;
			item.navigation = navigation;
        }
	}

	private void OnDisable()
	{
        // Items are restored in the reverse of the order they were saved. If one Selectable appears
        // in two lists, its first saved entry holds the original value and is applied last.
        saved.Reverse();
        foreach (var item in saved)
        {
            item.selectable.navigation = item.original;
        }
        // Clearing lets the next enable record fresh originals instead of adding to old ones.
        saved.Clear();
    }
}
