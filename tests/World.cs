using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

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

    /// <summary>Runs the example's command lines; a click that finds no button to press fails the test.</summary>
    protected static void Run(params string[] lines)
    {
        TextWriter console = Console.Out;
        StringWriter said = new StringWriter();
        Console.SetOut(said);
        try
        {
            foreach (string line in lines)
                Game.Run(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("", said.ToString());
    }

    /// <summary>What the scripts write to standard error while it runs (Debug.Log, analytics, OpenURL).</summary>
    protected static string Logged(Action action)
    {
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetError(error);
        }
        return log.ToString();
    }

    /// <summary>
    /// Endless run from the main menu, past the intro, the Player in its lane, with 5000 coins. The
    /// director (after its Start) and the gifts stay off, the Player holds fire and the distance adds
    /// no score, so only the test's own enemies act and the score moves by awards alone.
    /// </summary>
    protected static GameController InGame()
    {
        Game.Boot();
        Game.Run("click Endless");
        for (int i = 0; i < 500 && SceneManager.GetActiveScene().name != "3. Game"; i++)
            Host.Frames(1);
        Host.Frames(1);
        GameDirector.instance.enabled = false;
        PowerUpManager.instance.enabled = false;
        for (int i = 0; i < 500 && (GameController.instance.isIntro || PlayerController.instance.transitionSequence); i++)
            Host.Frames(1);
        Assert.False(GameController.instance.isIntro);
        GameController.instance.isShooting = false;
        GameController.instance.scorePerDistance = 0f;
        return GameController.instance;
    }

    /// <summary>The first live object of that name.</summary>
    protected static GameObject Named(string name)
    {
        return Host.Objects().Find(go => go.name == name);
    }

    /// <summary>The components of that type on active objects.</summary>
    protected static List<T> Live<T>() where T : Component
    {
        return Host.Objects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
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
