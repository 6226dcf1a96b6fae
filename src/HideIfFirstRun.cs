/*
 * Deactivates the object at start when the bag has items but its first slot is empty, unless
 * forceToShow is set.
 */
using UnityEngine;

public class HideIfFirstRun : MonoBehaviour
{
    [SerializeField]
    private bool forceToShow = false;

    void Start()
    {
        if (!BagData.Instance.BagItems.IsEmpty() && BagData.Instance.BagItems[0] == null && !forceToShow)
        {
            gameObject.SetActive(false);
        }
    }
}
