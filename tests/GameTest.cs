using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does: the example's scenes, scene 0 loaded, saved
/// progress in a fresh file, and plays typed commands through the engine stand-in's frame loop.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Reset();
        Host.Echo = false;
        Billing.AnswerPaid = false;
        Host.PrefsPath = Path.GetTempFileName();
        Scenes.Register();
        Host.LoadScene(0);
    }

    /// <summary>
    /// Waits out the splash into the main menu.
    /// </summary>
    protected void ToMenu()
    {
        Host.Run(2.5f);
    }

    protected static string Play(params string[] lines)
    {
        string output = string.Empty;
        foreach (string line in lines)
        {
            output += Commands.Execute(line);
        }
        return output;
    }

    protected static string Screen()
    {
        return Commands.Describe();
    }

    protected static GameManager Manager
    {
        get { return GameManager.instance; }
    }
}
