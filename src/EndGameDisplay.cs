/*
 * Only stores the most recently awakened instance in the static Instance.
 */
using UnityEngine;

public class EndGameDisplay : MonoBehaviour
{
    public static EndGameDisplay Instance;
    private void Awake()
    {
        Instance = this;
    }
}
