using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// One layer of the controller's input stack, for the object it belongs to. While it is on top it
/// receives the shop actions.
/// </summary>
public abstract class InputStateBase
{
    public GameObject GameObject { get; }

    /// <summary>
    /// A strong state is pushed even while the selection is locked.
    /// </summary>
    public bool IsStrongEnter;

    protected InputStateBase(GameObject gameObject)
    {
        GameObject = gameObject;
    }

    public virtual void Enter()
    {
    }

    public virtual void Exit()
    {
    }

    public virtual void ReceiveInput(InputAction inputAction)
    {
    }

    /// <summary>
    /// Takes this state off the stack, running its Exit.
    /// </summary>
    public void RemoveRecursive()
    {
        InputManager.RemoveState(this);
    }
}
