/*
 * Tries nextSkill once enough movement time has built up. Every movement callback adds the frame's
 * deltaTime, scaled by the entity's movement-speed bonus, to a timer. When the timer reaches
 * cooldown, it resets to zero and the skill is tried. The scale is recomputed whenever the mSpeed
 * or mSlow attribute changes.
 */
using UnityEngine;

public class CastAfterMovingXSeconds : MonoBehaviour
{
    [SerializeField]
    private float cooldown = 3;
    [SerializeField]
    private Sprite buffSprite;
    [SerializeField]
    private BaseSkill nextSkill;
    private MovementController movementController;
    private AttributeController attributeController;
    private float movementDelta;

    private void Awake()
    {
        movementController = gameObject.GetComponentPlugged<MovementController>();
        attributeController = gameObject.GetComponentPlugged<AttributeController>();
    }

    void Start()
    {
        // Computes the scale once at start, so it is set before any attribute change arrives.
        OnAttributeChange("mSpeed");
    }

    private void OnEnable()
    {
        PlayerInputMovement.OnPlayerMoveInput += StartCasting;
        movementController.OnMove += StartCasting;
        attributeController.OnAttributeChange += OnAttributeChange;
    }

    private void OnDisable()
    {
        PlayerInputMovement.OnPlayerMoveInput -= StartCasting;
        movementController.OnMove -= StartCasting;
        attributeController.OnAttributeChange -= OnAttributeChange;
    }

    private void OnAttributeChange(string attKey)
    {
        if (attKey != "mSpeed" && attKey != "mSlow")
        {
            return;
        }

        // The net speed bonus is divided by 500 and floored at -0.95, so the rate stays positive.
        // For example, mSpeed 100 and mSlow 0 give 0.2, a 1.2x rate.
        movementDelta = attributeController.GetAttribute("mSpeed").Mult - attributeController.GetAttribute("mSlow").Mult;
        movementDelta /= 500;
        movementDelta = Mathf.Max(movementDelta, -0.95f);
    }

    float accumulatedTimer;
    private void StartCasting()
    {
        accumulatedTimer += Time.deltaTime * (1 + movementDelta);

        if (accumulatedTimer < cooldown)
        {
            return;
        }

        accumulatedTimer = 0;

        nextSkill.TrySkill(out _);
    }
}
