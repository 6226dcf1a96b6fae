using UnityEngine;

/// <summary>
/// The seasonal event in force.
/// </summary>
public class EventSetter : MonoBehaviour
{
    public static EventSetter Instance;

    public EventOptions DuelEvent;

    private void Awake()
    {
        Instance = this;
    }
}
