/*
 * Resets party, bag, shop and items for a new run at Start.
 */
using UnityEngine;

public class DuelRunReseter : MonoBehaviour
{
    void Start()
    {
        DuelProgressManager.ResetRun();
    }
}
