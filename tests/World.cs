using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// Gives each test a fresh stand-in engine, its own save folder, and the game's static state as a
/// fresh start of the program has it. Tests run one at a time.
/// </summary>
[Collection("engine")]
public abstract class World : IDisposable
{
    private static readonly List<(FieldInfo field, object value)> statics = Snapshot();

    protected World()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        Restart();
    }

    /// <summary>A new start of the program over the same save folder.</summary>
    protected static void Restart()
    {
        Engine.Reset();
        foreach (var (field, value) in statics)
            field.SetValue(null, Copy(value));
        UnityEngine.Random.InitState(1234);
    }

    public void Dispose() => Engine.Reset();

    private static List<(FieldInfo, object)> Snapshot() =>
        typeof(EntityController).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<>") && !f.Name.Contains("CachedAnonymous"))
            .Select(f => (f, Copy(f.GetValue(null)))).ToList();

    private static object Copy(object value)
    {
        if (!(value is ICollection)) return value;
        var ctor = value.GetType().GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsInstanceOfType(value));
        return ctor == null ? value : ctor.Invoke(new[] { value });
    }

    /// <summary>A unit prefab with no skill loop of its own, so its skills fire only when a test asks.</summary>
    protected static EntityController Loopless(EntityController prefab)
    {
        Object.DestroyImmediate(prefab.GetComponent<SkillController>());
        return prefab;
    }

    /// <summary>The title scene's persistent managers over the example's roster and items.</summary>
    protected static (List<HeroDataRework> roster, List<ItemData> items) TitleScene(List<HeroDataRework> heroes = null)
    {
        var roster = heroes ?? Content.Roster();
        var items = Content.Items();
        Content.Managers(roster, items);
        Engine.Step(5);
        return (roster, items);
    }
}

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection
{
}
