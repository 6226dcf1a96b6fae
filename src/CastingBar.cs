using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar over a unit that fills while it casts.
/// </summary>
public class CastingBar : MonoBehaviour
{
    [SerializeField] private Image fill;

    public float Value { get; private set; }

    public void SetValue(float value)
    {
        Value = Mathf.Clamp01(value);
        if (fill) fill.fillAmount = Value;
    }

    public void SetColor(Color color)
    {
        if (fill) fill.color = color;
    }
}
