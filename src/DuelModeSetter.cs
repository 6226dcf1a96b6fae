/*
 * Sets the duel game mode to a fixed value, at Start when enabled or on Activate.
 */
using UnityEngine;

public class DuelModeSetter : MonoBehaviour
{
    [SerializeField] bool activateOnStart;
    [SerializeField] bool stateToSet;

    void Start() 
    {
        if (activateOnStart)
            Activate();
    }

    public void Activate()
    {
        DuelProgressManager.SetGameMode(stateToSet);
    }
}
