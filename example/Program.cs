/*
 * Console driver that stands in for the Unity player. It forces the invariant culture so floats
 * parse and print with a dot, puts the prefs file next to the binary, then starts EngineHost,
 * registers the scenes and boots. It runs 100 warm-up frames, printing the loading panels' text
 * whenever it changes. After that it reads command lines until end of input or quit; each command
 * feeds pointer input, time, contacts, messages or inspection into the host, and most then step
 * one frame.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Console start: does the Unity player's part (scenes, frames, input, contacts) and reads commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.PrefsPath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        EngineHost.Start();
        GameScenes.Register();
        GameScenes.Boot();
        string last = null;
        // The warm-up is a fixed count of 100 frames. A state line is printed only when it differs
        // from the previous one, so a panel that goes from showing text to "hidden" prints once.
        for (int i = 0; i < 100; i++)
        {
            EngineHost.Frame();
            string state = Panel("UIPanelLoading", "TextP") + ", " + Panel("UIPanelSceneLoading", "TextLoading");
            if (state != last)
            {
                Console.WriteLine(state);
                last = state;
            }
        }
        string line;
        // At end of input the loop ends and Quit runs here; the quit command calls Quit itself and
        // returns false, so Main returns without a second Quit.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                return;
            }
        }
        EngineHost.Quit();
    }

    /// <summary>
    /// Text children are found by name across the whole scene, not under the panel. GameObject.Find
    /// only finds active objects, so a panel that UIBase.Hide deactivated prints as " hidden".
    /// </summary>
    private static string Panel(string name, string text)
    {
        GameObject panel = GameObject.Find(name);
        return name + (panel ? " " + GameObject.Find(text).GetComponent<Text>().text : " hidden");
    }

    private static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reports a missing object on the console and returns null; callers test the result with
    /// Unity's bool before using it.
    /// </summary>
    private static GameObject Find(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            Console.WriteLine("No object " + name);
        }
        return go;
    }

    /// <summary>
    /// Returns false only for quit, and true otherwise; empty lines are skipped without echo. Words
    /// are read by position, for example down 100 200 Button gives X 100, Y 200 and UI object
    /// Button.
    /// </summary>
    public static bool Command(string[] a)
    {
        if (a.Length == 0)
        {
            return true;
        }
        Console.WriteLine("> " + string.Join(" ", a));
        switch (a[0])
        {
            case "down":
                // The optional fourth word names the object treated as the UI under the pointer;
                // without it the pointer counts as over nothing.
                EngineHost.PointerOverUI = a.Length > 3 ? Find(a[3]) : null;
                EngineHost.Press(new Vector2(F(a[1]), F(a[2])));
                EngineHost.Frame();
                break;
            case "move":
                EngineHost.Move(new Vector2(F(a[1]), F(a[2])));
                EngineHost.Frame();
                break;
            case "up":
                EngineHost.Release();
                EngineHost.Frame();
                break;
            // Presses at the start point, then moves in n equal steps, one frame each. For
            // example, drag 0 0 10 0 5 moves to x 2, 4, 6, 8 and 10. It never releases, so an up
            // command must follow; with n of 0 only the press happens.
            case "drag":
                Vector2 from = new Vector2(F(a[1]), F(a[2]));
                Vector2 to = new Vector2(F(a[3]), F(a[4]));
                int n = int.Parse(a[5]);
                EngineHost.PointerOverUI = null;
                EngineHost.Press(from);
                EngineHost.Frame();
                for (int i = 1; i <= n; i++)
                {
                    EngineHost.Move(from + (to - from) * ((float)i / n));
                    EngineHost.Frame();
                }
                break;
            case "wait":
                // The argument is a float number of seconds.
                EngineHost.Run(F(a[1]));
                break;
            case "trigger":
            case "collide":
                GameObject x = Find(a[1]);
                GameObject y = Find(a[2]);
                if (x && y)
                {
                    if (a[0] == "trigger")
                    {
                        EngineHost.Trigger(x, y);
                    }
                    else
                    {
                        EngineHost.Collide(x, y);
                    }
                    EngineHost.Frame();
                }
                break;
            case "click":
                GameObject target = Find(a[1]);
                if (target)
                {
                    // The optional third word is passed as a string argument; when it is missing,
                    // null is passed.
                    target.SendMessage(a[2], a.Length > 3 ? a[3] : null);
                    EngineHost.Frame();
                }
                break;
            case "pause":
                // Pausing steps no frame, while resuming steps one so the unpaused state is
                // processed at once.
                EngineHost.Pause(true);
                break;
            case "resume":
                EngineHost.Pause(false);
                EngineHost.Frame();
                break;
            case "show":
                GameObject go = Find(a[1]);
                if (go)
                {
                    Show(go);
                }
                break;
            case "quit":
                EngineHost.Quit();
                return false;
            default:
                Console.WriteLine("Commands: down X Y [UI], move X Y, up, drag X1 Y1 X2 Y2 N, wait S, trigger A B, collide A B, click OBJECT METHOD [ARG], pause, resume, show OBJECT, quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// Prints the object's active state, position, child names, and each component's public
    /// instance fields, inherited ones included. Properties are limited to those declared on the
    /// component's own type, and indexers are skipped because GetValue would need index arguments.
    /// </summary>
    private static void Show(GameObject go)
    {
        Console.WriteLine(go.name + " active=" + go.activeInHierarchy + " position=" + go.transform.position);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Console.WriteLine("  child " + go.transform.GetChild(i).name);
        }
        foreach (Component c in go.GetComponents<Component>())
        {
            Console.WriteLine("  " + c.GetType().Name);
            Type t = c.GetType();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Console.WriteLine("    " + f.Name + " = " + Value(f.GetValue(c)));
            }
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                if (p.GetIndexParameters().Length == 0)
                {
                    Console.WriteLine("    " + p.Name + " = " + Value(p.GetValue(c)));
                }
            }
        }
    }

    /// <summary>
    /// Unity objects print their name, and a destroyed one prints "null" through Unity's overloaded
    /// bool; other values use ToString.
    /// </summary>
    private static string Value(object v)
    {
        if (v is UnityEngine.Object o)
        {
            return o ? o.name : "null";
        }
        return v == null ? "null" : v.ToString();
    }
}
