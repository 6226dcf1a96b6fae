using System.Collections.Generic;
using UnityEngine;

/// <summary>Test helper: an effect that records what it was activated on and the attributes it loaded.</summary>
public class Probe : EffectBase
{
    public readonly List<(EntityController target, EntityController owner)> Hits = new List<(EntityController, EntityController)>();
    public AttributeController Loaded;

    public override void Activate(EntityController target, EntityController owner, GameObject activator = null) => Hits.Add((target, owner));

    public override void LoadAttributes(AttributeController attributeController) => Loaded = attributeController;

    /// <summary>A component whose serialized fields are set before it wakes.</summary>
    public static T Make<T>(params (string field, object value)[] fields) where T : Component => On<T>(null, fields);

    /// <summary>The same, plugged into an entity before it wakes.</summary>
    public static T On<T>(Component parent, params (string field, object value)[] fields) where T : Component =>
        Content.Build<T>(typeof(T).Name, c =>
        {
            if (parent) c.transform.SetParent(parent.transform, false);
            foreach (var (field, value) in fields) c.SetField(field, value);
        });

    public static Probe New() => new GameObject("probe").AddComponent<Probe>();
}
