using System;
using System.IO;
using NUnit.Framework;
using UnityEngine;

// Starts the game the way the Host does, on a fresh data folder, and drives it with the Host's typed commands.
public abstract class Play
{
    protected string dataPath;

    [SetUp]
    public void StartGame()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "hexagon-test-" + Guid.NewGuid().ToString("N"));
        Scene.Load(dataPath, 1);
        // The tests share one process: statics go back to their first values, as in a new player process.
        Player.isShowLvupView = false;
        Player.giveUpTimes = 0;
        HexagonLevelUpMediator.ShowXpingIntervalTimes = 0;
        HexagonGameMediator.AirPlaneTimeCheckPass = true;
        GameManager.AdPlaneIsOn = false;
        GameManager.AdPlaneButton = null;
        HexagonSetup._isGMOpen = false;
        AccessGoalManager.SetLevelUpAndAccessGoal(new Vector2(-1, -1), false, false);
    }

    [TearDown]
    public void StopGame()
    {
        StandIn.Quit();
        StandIn.Reset(dataPath, 1);
        Directory.Delete(dataPath, true);
    }

    // Quits and starts again on the same data folder, as a player coming back.
    protected void Restart()
    {
        StandIn.Quit();
        Scene.Load(dataPath, 2);
    }

    protected static string Run(string command) => Program.Run(command);

    // What the game logs while the commands run.
    protected static string LogOf(params string[] commands)
    {
        var stderr = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        StandIn.LogToConsole = true;
        try { foreach (var command in commands) Run(command); }
        finally { StandIn.LogToConsole = false; Console.SetError(stderr); }
        return log.ToString();
    }

    protected static GameObject Find(string path) => Program.Find(path);

    protected static string TextOf(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;
}
