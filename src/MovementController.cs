using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its unit as the movement operator in control asks: by the unit's speed, scaled by the
/// "mSpeed" and "mSlow" attributes. The operator registered last is in control; when it goes the
/// one before takes over.
/// </summary>
public class MovementController : MonoBehaviour
{
    [SerializeField] private float speed = 2f;

    public Action OnMove;

    private readonly List<MovementOperator> operators = new List<MovementOperator>();
    private AttributeController attributeController;

    private void Awake()
    {
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }

    public float Speed
    {
        get
        {
            if (!attributeController) return speed;
            var mSpeed = attributeController.GetAttribute("mSpeed");
            var slow = attributeController.GetAttribute("mSlow").Mult;
            return (speed + mSpeed.Flat) * Mathf.Max(0, 1 + (mSpeed.Mult - slow) / 100f);
        }
    }

    public void RegisterOperator(MovementOperator movementOperator)
    {
        if (operators.Count > 0) operators[operators.Count - 1].enabled = false;
        operators.Remove(movementOperator);
        operators.Add(movementOperator);
        movementOperator.enabled = true;
    }

    public void RemoveOperator(MovementOperator movementOperator)
    {
        bool wasInControl = operators.Count > 0 && operators[operators.Count - 1] == movementOperator;
        operators.Remove(movementOperator);
        if (wasInControl && operators.Count > 0) operators[operators.Count - 1].enabled = true;
    }

    public void Move(Vector2 direction) => Move(direction, Speed);

    /// <summary>
    /// Moves this frame; a zero direction or speed stands still.
    /// </summary>
    public void Move(Vector2 direction, float moveSpeed)
    {
        if (direction == Vector2.zero || moveSpeed <= 0) return;
        transform.position += (Vector3)(direction.normalized * moveSpeed * Time.deltaTime);
        OnMove?.Invoke();
    }

    /// <summary>
    /// Turns the unit so that its right points along the direction.
    /// </summary>
    public void Rotate(Vector3 direction)
    {
        if (direction == Vector3.zero) return;
        transform.rotation = Quaternion.FromToRotation(Vector3.right, new Vector3(direction.x, direction.y, 0));
    }
}
