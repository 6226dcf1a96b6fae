/*
 * A base for components that register with the entity's MovementController in Awake when
 * autoRegister is set and unregister in OnDestroy; subclasses overriding either method need to
 * call the base.
 */
using UnityEngine;

public abstract class MovementOperator : MonoBehaviour
{
    [SerializeField]
    private bool autoRegister = true;
    protected MovementController movementController;

    protected virtual void Awake()
    {
        movementController = gameObject.GetComponentPlugged<MovementController>();
        if (autoRegister && movementController)
        {
            movementController.RegisterOperator(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (movementController)
        {
            movementController.RemoveOperator(this);
        }
    }
}
