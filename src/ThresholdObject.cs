using System;

/// <summary>
/// An entry that applies from a threshold on.
/// </summary>
[Serializable]
public class ThresholdObject
{
    public int Threshold;
}
