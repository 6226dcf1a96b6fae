/*
 * Creates an income prefab under the pivot at the given index, resets its scale to 1 and its
 * anchored position to zero, and returns it; an index at or past the pivot count returns null and
 * creates nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndCombatHudIncomeControl : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> pivots;

    public GameObject SetIncome(GameObject _incomePrefab, int _index)
    {
        if (_index < pivots.Count)
        {
            var income = Instantiate(_incomePrefab, new Vector3(0, 0, 0), Quaternion.identity);
            income.transform.SetParent(pivots[_index].transform);
            income.transform.localScale = new Vector3(1f, 1f, 1f);
            income.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            return income;
        }
        return null;
    }
}
