/*
 * Adds ValueStack to one attribute per stack and keeps the running total in accumulated, so
 * Deactivate can remove it in one call. Stack adds the incoming instance's value up to MaxStacks,
 * where -1 means no cap. It raises OnStacksMax or OnStacksGain and can restart the duration timer.
 * With a positive Duration, the timer counts down and blinks the icon near the end. It can then
 * shed one stack every StackLossDelay seconds before removing the buff.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Wicked;

public class StackingAttributeBuff : BuffBase
{
    public AttributeValue ValueStack = new AttributeValue(0f, 5f);

    public string AttributeKey;
    public int MaxStacks = -1;
    public float Duration = -1f;
    public float StackLossDelay = -1f;
    public bool RefreshTimer = true;

    BuffController controller;
    AttributeController attributeController;
    BuffIcon icon;

    float timer;

    Coroutine timerCoroutine;

    AttributeValue accumulated = new AttributeValue();
    /// <summary>
    /// Starts at 1 because Activate applies the first stack.
    /// </summary>
    int currentStacks = 1;

    public Action OnStacksMax;
    public Action OnStacksGain;

    public override bool Activate(BuffController buffController, EntityController owner)
    {
        // This only logs for negative movement values; the buff is still applied.
        if(AttributeKey == "mSpeed" || AttributeKey == "mSlow")
        {
            if(ValueStack.Flat < 0 || ValueStack.Mult < 0)
            {
                Debug.Log("DEPRECATED VALUE. DON'T USE NEGATIVES! AT " + buffController.gameObject.name + " - " + Id);
            }
        }

        controller = buffController;
        attributeController = buffController.GetComponent<AttributeController>();
        attributeController.AddAttributeValue(AttributeKey, ValueStack);
        accumulated += ValueStack;

        if (Sprite)
        {
            icon = buffController.RequestBuffIcon(Id);
            icon.SetUp(Sprite, true);
            // The counter is shown only when more than one stack is possible.
            if (MaxStacks == -1 || MaxStacks > 1) icon.SetCounter(1, true);
        }

        if (Duration > 0f) 
        {
            timerCoroutine = controller.StartCoroutine(Timer()); 
        }
        return true;
    }

    public override void Deactivate()
    {
        attributeController.RemoveAttributeValue(AttributeKey, accumulated);
    }

    public override void Stack(BuffBase newInstance)
    {
        if(RefreshTimer && Duration > 0)
        {
            timer = Time.time + Duration;

            timerCoroutine = controller.StartCoroutine(Timer());
            if (icon) icon.StopBlinking();
        }

        // At the cap the timer may already have been refreshed above, but no further value is
        // added.
        if (MaxStacks > 0 && MaxStacks <= currentStacks) return;

        currentStacks++;
        if(MaxStacks == currentStacks)
        {
            OnStacksMax?.Invoke();
        }
        else
        {
            OnStacksGain?.Invoke();
        }

        var incomingBuff = newInstance as StackingAttributeBuff;
        // The incoming instance's ValueStack is added, so stacks sharing an Id can carry different
        // amounts. The cast expects newInstance to be a StackingAttributeBuff.
        accumulated += incomingBuff.ValueStack;
        attributeController.AddAttributeValue(this.AttributeKey, incomingBuff.ValueStack);

        if (icon && (MaxStacks == -1 || MaxStacks > 1))
        {
            icon.SetCounter(currentStacks, true);
        }
    }

    IEnumerator Timer()
    {
        // StartCoroutine runs this up to the first yield before its handle is stored, so
        // timerCoroutine still refers to the previous countdown, which is stopped here.
        if(timerCoroutine != null) controller.StopCoroutine(timerCoroutine);

        timer = Time.time + Duration;
        var blinkStart = Duration / 4;

        while (timer > Time.time)
        {
            yield return new WaitForSeconds(0.2f);
            // Duration 8 gives blinkStart 2, so blinking begins once about 2.2 seconds or less
            // remain.
            if(icon && timer < (Time.time + blinkStart + 0.2f)) icon.StartBlinking();
        }

        // A negative StackLossDelay skips the decay and removes the buff as soon as the timer
        // ends.
        if (StackLossDelay >= 0f)
        {
            while (currentStacks > 0)
            {
                yield return new WaitForSeconds(StackLossDelay);
                currentStacks--;
                accumulated -= ValueStack;
                attributeController.RemoveAttributeValue(AttributeKey, ValueStack);
                if (icon && (MaxStacks == -1 || MaxStacks > 1)) icon.SetCounter(currentStacks, true);
            }
        }

        controller.RemoveBuff(Id);
    }
}
