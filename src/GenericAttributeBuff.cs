/*
 * Activate adds AttributeValue to the AttributeController on the BuffController's object and, when
 * Duration is positive, starts one Timer coroutine on that controller. RefreshDuration only moves
 * the end time; the running coroutine reads it every frame and, once it passes, asks the
 * controller to remove the buff by Id. Deactivate stops the coroutine and takes the value back
 * out.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Adds AttributeValue to AttributeKey while active. A Duration of -1 is permanent; a stacked
/// instance refreshes the duration and takes the new value.
/// </summary>
public class GenericAttributeBuff : BuffBase
{
    public string AttributeKey;
    public AttributeValue AttributeValue = new AttributeValue();
    public float Duration = -1f;

    private BuffController controller;
    private AttributeController attributeController;
    private BuffIcon icon;
    private float timer;
    private Coroutine timerCoroutine;

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        controller = buffController;
        attributeController = buffController.GetComponent<AttributeController>();
        attributeController.AddAttributeValue(AttributeKey, AttributeValue);
        if (Sprite)
        {
            icon = buffController.RequestBuffIcon(Id);
            icon.SetUp(Sprite, true);
        }
        RefreshDuration();
        return true;
    }

    public void RefreshDuration()
    {
        // Zero or below, the -1 default included, starts no timer, so the buff stays until
        // something else removes it.
        if (Duration <= 0) return;
        timer = Time.time + Duration;
        if (icon) icon.StopBlinking();
        // A refresh while the timer runs starts no second coroutine; the one already running sees
        // the later end time.
        if (timerCoroutine == null) timerCoroutine = controller.StartCoroutine(Timer());
    }

    public void ChangeAttribute(AttributeValue newValue)
    {
        // The old value comes out before the new one goes in, so the attribute carries one
        // contribution from this buff.
        attributeController.RemoveAttributeValue(AttributeKey, AttributeValue);
        AttributeValue = newValue;
        attributeController.AddAttributeValue(AttributeKey, AttributeValue);
    }

    public override void Stack(BuffBase newInstance)
    {
        ChangeAttribute(((GenericAttributeBuff)newInstance).AttributeValue);
        RefreshDuration();
    }

    public override void Deactivate()
    {
        if (timerCoroutine != null) controller.StopCoroutine(timerCoroutine);
        attributeController.RemoveAttributeValue(AttributeKey, AttributeValue);
    }

    private IEnumerator Timer()
    {
        while (Time.time < timer)
        {
            // The icon blinks in the last quarter: with Duration 8, once fewer than 2 seconds
            // remain.
            if (icon && timer < Time.time + Duration / 4) icon.StartBlinking();
            yield return null;
        }
        timerCoroutine = null;
        controller.RemoveBuff(Id);
    }
}
