/*
 * Boots the game through EngineHost and gives the tests shared helpers. Boot resets engine and
 * data state, sends console output to a fresh log, and runs two seconds so loading can finish. The
 * other members find objects and controllers, replay pointer strokes frame by frame and raise
 * contacts between objects. The log, Console.Out, EngineHost and the prefs file are process-wide,
 * so the assembly attribute turns off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does and drives it through the engine stand-in.
/// </summary>
public static class Game
{
    /// <summary>
    /// One prefs file in the temp folder is shared by every boot; a fresh boot deletes it, while
    /// Boot(false) reads what the last run saved.
    /// </summary>
    public static readonly string Prefs = Path.Combine(Path.GetTempPath(), "draw-line-car-tests.json");
    private static StringWriter log = new StringWriter();

    public static void Boot(bool fresh = true, int width = 1080)
    {
        PlayerprefsDataService.UpdateAll();
        EngineHost.Reset();
        GameManager.NeedClear = false;
        Screen.width = width;
        if (fresh)
        {
            File.Delete(Prefs);
        }
        // Each boot gets a new writer, so Logged counts only the output since that boot.
        log = new StringWriter();
        Console.SetOut(log);
        EngineHost.PrefsPath = Prefs;
        EngineHost.Start();
        GameScenes.Register();
        GameScenes.Boot();
        EngineHost.Run(2f);
    }

    public static int Logged(string text)
    {
        // Counts matching lines, not occurrences, and matches substrings, so "level_die_" also
        // counts "level_die_1" lines.
        return log.ToString().Split('\n').Count(l => l.Contains(text));
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    public static CarItem Car
    {
        get { return Get<CarItem>("Car"); }
    }

    public static PlayerData Player
    {
        get { return (GameManager.Instance.GetController(ControllerType.Player) as PlayerController).PlayerData; }
    }

    public static EnergyController Energy
    {
        get { return GameManager.Instance.GetController(ControllerType.Energy) as EnergyController; }
    }

    public static GameLevelController Level
    {
        get { return GameManager.Instance.GetController(ControllerType.GameLevel) as GameLevelController; }
    }

    public static UIPanelShare Share
    {
        get { return UIManager.GetInstance().GetUI("UIPanelShare") as UIPanelShare; }
    }

    public static void Draw(string ui = null)
    {
        Swipe(200, 900, 900, 900, ui);
    }

    public static void Swipe(float x1, float y1, float x2, float y2, string ui)
    {
        EngineHost.PointerOverUI = ui == null ? null : Find(ui);
        EngineHost.Press(new Vector2(x1, y1));
        EngineHost.Frame();
        // Moves in twenty equal steps, one frame each; for Draw's 200 to 900 stroke the first step
        // lands on x 235 and the last on 900. Equal start and end points make a tap.
        for (int i = 1; i <= 20; i++)
        {
            EngineHost.Move(new Vector2(x1 + (x2 - x1) * i / 20, y1 + (y2 - y1) * i / 20));
            EngineHost.Frame();
        }
        EngineHost.Release();
        EngineHost.Frame();
    }

    public static void Touch(string name, string other, bool collide = false)
    {
        if (collide)
        {
            EngineHost.Collide(Find(name), Find(other));
        }
        else
        {
            EngineHost.Trigger(Find(name), Find(other));
        }
        EngineHost.Frame();
    }

    public static void Win()
    {
        Draw();
        Touch("Car", "Win");
        EngineHost.Run(3f);
    }
}
