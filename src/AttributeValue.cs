using System;

/// <summary>
/// A stat value: a flat part and a percentage multiplier. new AttributeValue(0, 10) is +10 %, and
/// Value is Flat scaled by the multiplier, so (20, 50) is 30.
/// </summary>
[Serializable]
public class AttributeValue
{
    public float Flat;
    public float Mult;

    public float Value => Flat * (1 + Mult / 100f);

    public AttributeValue() { }

    public AttributeValue(float flat, float mult = 0)
    {
        Flat = flat;
        Mult = mult;
    }

    public AttributeValue(AttributeValue copy)
    {
        Flat = copy.Flat;
        Mult = copy.Mult;
    }

    public static AttributeValue operator +(AttributeValue a, AttributeValue b) => new AttributeValue(a.Flat + b.Flat, a.Mult + b.Mult);

    public static AttributeValue operator -(AttributeValue a, AttributeValue b) => new AttributeValue(a.Flat - b.Flat, a.Mult - b.Mult);

    /// <summary>
    /// Scales both parts: 0.5 halves the flat part and the multiplier.
    /// </summary>
    public static AttributeValue operator *(AttributeValue a, float scale) => new AttributeValue(a.Flat * scale, a.Mult * scale);

    public static implicit operator float(AttributeValue a) => a?.Value ?? 0;

    public override string ToString()
    {
        return string.Format("{0} {1}%", Flat, Mult);
    }
}
