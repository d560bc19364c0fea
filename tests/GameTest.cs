using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a fresh game: the engine and the game's statics reset, storage in a new
/// temporary folder, then the host's own start and commands.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string storage = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        Engine.Reset();
        Screen.dpi = 0;
        Application.systemLanguage = SystemLanguage.English;
        Application.persistentDataPath = storage;
        StoreStandIn.Reset();
        foreach (Type t in typeof(GameManager).Assembly.GetTypes().Append(typeof(Vungle)).Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && !f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    /// <summary>Starts at the Title; a launched game goes on to the Menu.</summary>
    protected void Start(bool launched = true)
    {
        if (launched) PlayerPrefs.SetInt(StorageManager.KeyLaunched, 1);
        Host.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Execute(command);
    }

    protected static bool Printed(string text) => Engine.Lines.Any(l => l.Contains(text));

    protected static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(storage, true);
    }
}
