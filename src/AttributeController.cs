using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-entity store of attributes by key: the starting values set on the prefab plus every value
/// added while it lives, its level, and a notification on every change.
/// </summary>
public class AttributeController : MonoBehaviour
{
    [SerializeField] private List<AttKeyValue> startingValues = new List<AttKeyValue>();
    [SerializeField] private int level;

    private Dictionary<string, AttributeValue> values = new Dictionary<string, AttributeValue>();

    public Action<string> OnAttributeChange;
    public Action<int> OnLevelChange;

    public bool Initialized { get; private set; }

    /// <summary>
    /// From here on the store holds each attribute's total; before, it holds only what was added
    /// on top of the starting values.
    /// </summary>
    private void Awake()
    {
        foreach (var startingValue in startingValues)
            values[startingValue.Key] = GetOrZero(startingValue.Key) + startingValue.Value;
        Initialized = true;
    }

    private AttributeValue GetOrZero(string key) => values.TryGetValue(key, out var value) ? value : new AttributeValue();

    private AttributeValue Starting(string key)
    {
        var total = new AttributeValue();
        foreach (var startingValue in startingValues)
            if (startingValue.Key == key)
                total += startingValue.Value;
        return total;
    }

    public AttributeValue GetAttribute(string key) => Initialized ? new AttributeValue(GetOrZero(key)) : Starting(key) + GetOrZero(key);

    public void AddAttributeValue(string key, AttributeValue value)
    {
        values[key] = GetOrZero(key) + value;
        OnAttributeChange?.Invoke(key);
    }

    public void AddAttributeValue(string key, float flat) => AddAttributeValue(key, new AttributeValue(flat, 0));

    public void AddAttributeValue(AttKeyValue keyValue) => AddAttributeValue(keyValue.Key, keyValue.Value);

    public void RemoveAttributeValue(string key, AttributeValue value)
    {
        values[key] = GetOrZero(key) - value;
        OnAttributeChange?.Invoke(key);
    }

    public void SetAttribute(string key, AttributeValue value)
    {
        values[key] = Initialized ? new AttributeValue(value) : value - Starting(key);
        OnAttributeChange?.Invoke(key);
    }

    public void StartingValuesAdd(AttKeyValue keyValue) => startingValues.Add(keyValue);

    public void StartingValuesRemove(AttKeyValue keyValue) => startingValues.Remove(keyValue);

    public List<AttKeyValue> GetStartingKeyValues() => startingValues;

    /// <summary>
    /// Adds every attribute of another controller, scaled; summons and pets take their owner's
    /// stats this way.
    /// </summary>
    public void AddFullAttributes(AttributeController other, float scale = 1)
    {
        var keys = new HashSet<string>(other.values.Keys);
        foreach (var startingValue in other.startingValues)
            keys.Add(startingValue.Key);
        foreach (var key in keys)
            AddAttributeValue(key, other.GetAttribute(key) * scale);
    }

    public void ClearAllAttributes()
    {
        var keys = new List<string>(values.Keys);
        values.Clear();
        foreach (var key in keys)
            OnAttributeChange?.Invoke(key);
    }

    public int GetLevel() => level;

    public void SetLevel(int newLevel)
    {
        level = newLevel;
        OnLevelChange?.Invoke(level);
    }

    /// <summary>
    /// The "cdr" multiplier is haste: 100 haste halves the cooldown and -50 doubles it.
    /// </summary>
    public float CalculateCooldown(AttributeValue cooldown)
    {
        float haste = GetAttribute("cdr").Mult;
        return cooldown.Value * 100f / Mathf.Max(100f + haste, 1f);
    }
}
