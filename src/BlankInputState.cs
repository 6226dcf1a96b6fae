using UnityEngine;

/// <summary>
/// A state that takes the controller's input and does nothing with it.
/// </summary>
public class BlankInputState : InputStateBase
{
    public BlankInputState(GameObject gameObject) : base(gameObject)
    {
    }
}
