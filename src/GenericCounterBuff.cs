/*
 * Activate stores the controller and shows the starting count on the icon. AddValue, ClearCounter
 * and Stack all pass through SetValue, which caps the value, updates the icon and may remove the
 * buff. Deactivate only raises OnDeactivate.
 */
using System;
using UnityEngine;

/// <summary>
/// A whole-number counter shown on the buff icon, capped at maxCounter when that is positive. With
/// RemoveOnZero the buff goes when the counter reaches zero.
/// </summary>
public class GenericCounterBuff : BuffBase
{
    public int counter;
    public bool RemoveOnZero = true;
    public int maxCounter = -1;

    public Action OnDeactivate;

    private BuffController controller;
    private BuffIcon icon;

    public GenericCounterBuff(int counter, string id, Sprite sprite)
    {
        this.counter = counter;
        Id = id;
        Sprite = sprite;
    }

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        controller = buffController;
        if (Sprite)
        {
            icon = buffController.RequestBuffIcon(Id);
            icon.SetUp(Sprite, true);
            icon.SetCounter(counter, true);
        }
        return true;
    }

    public void SetValue(int value, bool showCounter)
    {
        // With maxCounter 5, a value of 7 becomes 5. The default of -1 means no cap. Negative
        // values are never raised to zero.
        counter = maxCounter > 0 ? Mathf.Min(value, maxCounter) : value;
        if (icon) icon.SetCounter(counter, showCounter);
        // With counter 2, AddValue(-2) gives 0, and the buff is removed. When RemoveOnZero is
        // false, the counter may stay at zero or go below it.
        if (RemoveOnZero && counter <= 0) controller.RemoveBuff(Id);
    }

    public void AddValue(int delta) => SetValue(counter + delta, true);

    public void ClearCounter() => SetValue(0, true);

    public void ChangeSprite(Sprite sprite)
    {
        Sprite = sprite;
        if (icon) icon.SetUp(sprite, false);
    }

    /// <summary>
    /// Stacking adds the incoming counter, capped. For example, 3 plus an incoming 2 gives 5, or 4
    /// when maxCounter is 4.
    /// </summary>
    public override void Stack(BuffBase newInstance) => AddValue(((GenericCounterBuff)newInstance).counter);

    public override void Deactivate() => OnDeactivate?.Invoke();
}
