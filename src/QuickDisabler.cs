/*
 * On every enable, sets toEnable active to state, which nothing here changes from true.
 */
using UnityEngine;

public class QuickDisabler : MonoBehaviour
{
    [SerializeField] private GameObject toEnable;

    private bool state = true;

    private void OnEnable()
    {
        toEnable.SetActive(state);
    }
}
