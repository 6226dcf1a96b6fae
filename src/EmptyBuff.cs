/*
 * A buff with no effect of its own: it only shows an icon and, when given a positive duration,
 * removes itself from its controller once the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmptyBuff : BuffBase
{
    public EmptyBuff(string id, Sprite sprite = null, float duration = -1)
    {
        this.Id = id;
        this.Sprite = sprite;
        // Zero or negative durations leave the field at 0, making the buff last until removed
        // elsewhere.
        if (duration > 0)
        {
            this.duration = duration;
        }
    }

    readonly float duration;
    float timer;

    BuffController controller;
    BuffIcon icon;
    Coroutine clockRef;
    public override bool Activate(BuffController buffController, EntityController owner)
    {
        controller = buffController;
        if (duration > 0)
        {
            clockRef = buffController.StartCoroutine(Countdown());
        }
        if (!!Sprite)
        {
            icon = buffController.RequestBuffIcon(Id);
            icon.SetUp(Sprite, true);
        }

        return true;
    }

    public override void Stack(BuffBase newInstance)
    {
        var emptyInstance = (EmptyBuff)newInstance;

        // A buff with no countdown is already permanent, so stacking changes nothing.
        if (clockRef == null) return;

        if (emptyInstance.duration <= 0)
        {
            controller.StopCoroutine(clockRef);

            if (!!icon)
                icon.StopBlinking();
            return;
        }

        // Keeps the later end time: ending at 10 with time 7 and a new duration of 5 moves the end
        // to 12.
        float timer = Time.time + emptyInstance.duration;        
        if (timer > this.timer) 
            this.timer = timer;

        if (!!icon)
            icon.StopBlinking();
    }

    public override void Deactivate()
    {
    }

    IEnumerator Countdown()
    {
        timer = Time.time + duration;
        while (Time.time < timer)
        {
            // Blinks in the last quarter of the original duration, e.g. the last 2 s of 8.
            if (!!icon && timer < Time.time + (duration / 4))
                icon.StartBlinking();
            yield return null;
        }
        controller.RemoveBuff(Id);
    }

    public void ChangeIcon(Sprite newSprite)
    {
        this.Sprite = newSprite;
        if (!!icon)
            icon.SetUp(Sprite, false);
    }

}
