using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

/// <summary>
/// The pointer state of a slider: left and right move it a step, one whole number or a tenth of
/// its range.
/// </summary>
public class SliderInputState : PointerStateBase
{
    private const float Steps = 10f;

    private readonly Slider slider;

    public SliderInputState(GameObject gameObject, Slider slider) : base(gameObject)
    {
        this.slider = slider;
    }

    public override void ReceiveInput(InputAction inputAction)
    {
        if (inputAction != InputManager.PlayerControls.ShopActions.Directional) return;
        var x = inputAction.ReadValue<Vector2>().x;
        if (x == 0) return;

        var step = slider.wholeNumbers ? 1f : (slider.maxValue - slider.minValue) / Steps;
        slider.value += x > 0 ? step : -step;
    }
}
