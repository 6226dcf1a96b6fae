/*
 * Reads an integer PlayerPref as a flag and hides the object when that flag equals stateTarget.
 */
using UnityEngine;

public class HideIfPlayerPref : MonoBehaviour
{
    [SerializeField]
    private bool stateTarget;
    [SerializeField]
    private string keyTarget;
    [SerializeField]
    private bool bypassDuels = false;

    void Start()
    {
        // In duel mode the check is skipped unless bypassDuels is set.
        if (!bypassDuels && DuelProgressManager.IsGameModeDuel) { return; }

        // Only a stored 1 counts as true; a missing key reads as 0, which counts as false.
        if ((PlayerPrefs.GetInt(keyTarget, 0) == 1) == stateTarget)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Repeated on every enable, so the object is hidden again whenever it is re-shown while
        // the condition still holds.
        if (!bypassDuels && DuelProgressManager.IsGameModeDuel) { return; }

        if ((PlayerPrefs.GetInt(keyTarget, 0) == 1) == stateTarget)
        {
            gameObject.SetActive(false);
        }
    }
}
