using System;

/// <summary>
/// A keyed attribute modifier, as the items and duel parties hand it to an AttributeController.
/// </summary>
[Serializable]
public class AttKeyValue : AttributeKeyValue
{
    public AttKeyValue() { }

    public AttKeyValue(string key, AttributeValue value)
    {
        Key = key;
        Value = value;
    }
}
