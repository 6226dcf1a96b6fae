using UnityEngine;

/// <summary>
/// Marks the player's king unit.
/// </summary>
public class KingController : MonoBehaviour
{
    public static KingController Instance;

    private void Awake()
    {
        Instance = this;
    }
}
