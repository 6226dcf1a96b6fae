/*
 * Deactivates the object at start when the achievement's completion matches stateTarget. true
 * hides it once completed, and false hides it until completed.
 */
using UnityEngine;

public class HideIfAchievement : MonoBehaviour
{
    [SerializeField]
    private bool stateTarget;
    [SerializeField]
    private string achievementTarget;
    void Start()
    {
        if (AchievementManager.Instance.CheckIfCompleted(achievementTarget) == stateTarget)
        {
            gameObject.SetActive(false);
        }
    }
}
