using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as `dotnet run --project host` does, on a fresh settings file, and types
/// commands into it.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string Prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
        // The same chances on every run, whatever ran before.
        UnityEngine.Random.InitState(0);
        Start();
    }

    /// <summary>
    /// Quits and starts the program again: what was saved to disk, on the way or at the quit, comes back.
    /// Without the quit, as after the program was killed, only what was saved on the way comes back.
    /// </summary>
    protected void Restart(bool quit = true)
    {
        if (quit) Commands.Quit();
        Start();
    }

    void Start()
    {
        Engine.Reset();
        Engine.Errors = 0;
        CnControls.CnInputManager.SetAxis("Horizontal", 0f);
        CnControls.CnInputManager.SetAxis("Vertical", 0f);
        Commands.Boot();
    }

    protected string Do(params string[] commands) => string.Concat(commands.Select(Commands.Execute));

    /// <summary>Starts a new game on one side from the menu: the clicks given, then Join Army and Go to front.</summary>
    protected void NewGame(bool union, params string[] menu)
    {
        Do("click StartMenuControl.StartGameButtonClick", "click StartMenuControl." + (union ? "Union" : "Confederacy") + "ButtonClick");
        Do(menu);
        Do("click StartMenuControl.JoinArmyButtonClick", "click StartMenuControl.PlayButtonClick");
    }

    protected static T One<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>().Single();

    public void Dispose()
    {
        Assert.Equal(0, Engine.Errors);
        File.Delete(Prefs);
    }
}
