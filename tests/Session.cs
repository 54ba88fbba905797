using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game for a test: a clean engine, its own prefs file and the menu open. Lines are
/// typed as a player types them, and what the game prints is kept.
/// </summary>
public sealed class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    public Session()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
        Console.SetOut(output);
        Reopen();
    }

    // A new run of the program on the progress saved so far.
    public void Reopen()
    {
        Host.Reset();
        Commands.Open();
    }

    // Types the lines and gives what was printed meanwhile.
    public string Do(params string[] lines)
    {
        int mark = output.GetStringBuilder().Length;
        foreach (string line in lines)
            Commands.Run(line);
        return output.ToString().Substring(mark);
    }

    // What the game printed while the action ran.
    public string Printed(Action action)
    {
        int mark = output.GetStringBuilder().Length;
        action();
        return output.ToString().Substring(mark);
    }

    public string Show()
    {
        return Do("show");
    }

    // Completes the first levels with three stars, then the menu opens again in the same run.
    public void Unlock(int levels, int coins = 0)
    {
        DataManager data = DataManager.instance;
        data.SetConsent(true);
        for (int i = 0; i < levels; i++)
        {
            data.CurrentLevel = i;
            data.UpdatePlayerData(100, 3, 0, 0, 0, true);
        }
        data.TotalCoins = coins;
        SceneManager.LoadScene(0);
        Do("wait 0.04");
    }

    // Picks the level in the menu and plays it, passing the first play's tutorial.
    public string Play(int level)
    {
        string printed = Do("click Level " + level, "wait 1", "click Play", "click Start", "wait 0.2");
        if (PlayerPrefs.GetInt("tutorial") == 0)
            printed += Do("click Next", "click Got It");
        return printed;
    }

    // One shot at each named object.
    public string Shoot(params string[] names)
    {
        string printed = "";
        foreach (string name in names)
            printed += Do("aim " + name, "hold Shoot 0.1");
        return printed;
    }

    public static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static GameObject Target(int index)
    {
        return LevelManager.instance.targets[index];
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }
}
