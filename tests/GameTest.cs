using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh world: no objects, time at zero, empty PlayerPrefs in a temp data folder.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder for each test keeps one test's saved files out of the next.
    /// </summary>
    protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured before any test changes it, so Dispose can point Resources back at it.
    /// </summary>
    private readonly string shippedResources = StandIn.ResourcesFolder;

    protected GameTest()
    {
        StandIn.Reset();
        StandIn.DataFolder = dataFolder;
    }

    // Points Resources at a temp folder holding the given files (relative path -> content).
    protected void UseResources(params (string path, string content)[] files)
    {
        string folder = Path.Combine(dataFolder, "Resources");
        foreach (var file in files)
        {
            string path = Path.Combine(folder, file.path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, file.content);
        }
        // Resources are read only from this folder afterwards, so each test lists every file it
        // needs.
        StandIn.ResourcesFolder = folder;
    }

    public virtual void Dispose()
    {
        StandIn.Reset();
        StandIn.ResourcesFolder = shippedResources;
        // the translations a test loaded stay cached: the next test loads its own
        typeof(LocalizationManager).GetField("langResource", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // A folder still held open is left behind instead of failing the test.
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
