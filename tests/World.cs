using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Each test starts from a fresh engine and a fresh save folder.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), "santa-tests-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(saveFolder))
        {
            Directory.Delete(saveFolder, true);
        }
    }
}
