/*
 * Cycles a speed bonus through the values in variationSpeeds, stepping to the next one every
 * frameDelay physics ticks and wrapping back to the start. Each step writes the value into
 * genericAttributeSpeed's bonus multiplier, swaps the icon of a marker buff created in Start, and
 * tries nextSkill.
 */
using System.Collections.Generic;
using UnityEngine;

public class BluePinwheelVariantSpeed : MonoBehaviour
{
    [SerializeField]
    private List<float> variationSpeeds = new List<float>() {
        60,
        45,
        30,
        15,
        0,
        0,
        0,
        0,
        0,
        0
    };

    [SerializeField]
    private GenericAttributeEffect genericAttributeSpeed;
    private BuffController buffController;
    [SerializeField]
    private Sprite iconSpeed;
    [SerializeField]
    private Sprite iconSlow;
    private EmptyBuff buffRef;
    [SerializeField]
    private BaseSkill nextSkill;
    private int currentIndex;
    private int frameDelay = 6;
    private int currentFrame;

    private void Awake()
    {
        buffController = gameObject.GetComponentPlugged<BuffController>();
    }

    void Start()
    {
        buffRef = new EmptyBuff("BluePinwheel", iconSpeed, -1);
        buffController.ReceiveBuff(buffRef, null);
    }

    private void FixedUpdate()
    {
        // With frameDelay 6, the value changes on every sixth FixedUpdate.
        currentFrame++;
        if (currentFrame < frameDelay)
        {
            return;
        }

        currentFrame = 0;

        var moveValue = variationSpeeds[currentIndex];
        // Zero and positive values show iconSpeed; only negative values show iconSlow.
        buffRef.ChangeIcon(moveValue >= 0 ? iconSpeed : iconSlow);
        genericAttributeSpeed.BonusValue.Mult = moveValue;

        currentIndex++;
        currentIndex %= variationSpeeds.Count;

        nextSkill.TrySkill(out _);
    }
}
