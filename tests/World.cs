using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Gives each test a fresh stand-in engine and its own save folder; tests run one at a time.</summary>
[Collection("engine")]
public abstract class World : IDisposable
{
    protected World()
    {
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder);
        Engine.Reset();
    }

    public void Dispose() => Engine.Reset();
}

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection
{
}
