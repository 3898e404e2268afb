// The host's part: runs the game headless on the engine stand-in (stubs/UnityEngine). It loads the scene
// "Loading", then reads typed commands on standard input, one a line, and prints the log as it goes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    const string Usage = "commands: frames N | click PATH | drag PATH ONTO | send PATH METHOD [ARG] | key NAME | touch [X Y] | pause | resume | screen | prefs | quit";

    public static int Main(string[] args)
    {
        // ==== GAME SERVER: the game-server stand-in (stubs/GameServer) is started here, before any scene  ====
        // ==== loads; it sets GAME_SERVER (a URL on this machine) unless it is set already.                 ====
        GameServerStandIn.UseSetting();

        Scenes.Register();
        Engine.LoadScene("Loading");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { if (!Run(line)) break; }
            catch (Exception e) { Console.WriteLine("host: " + e.Message); }
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs one typed command (tests drive the game with the same commands); false for quit.</summary>
    public static bool Run(string line)
    {
        var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames":
                int n;
                if (words.Length < 2 || !int.TryParse(words[1], out n) || n < 0) { Console.WriteLine("host: frames N"); break; }
                for (int i = 0; i < n && !Application.quitRequested; i++) Engine.RunFrame();
                break;
            case "click":
                {
                    // The path is the rest of the line: names may hold spaces ("000 Minion (Ann)").
                    var go = Target(words.Length < 2 ? words : new[] { words[0], string.Join(" ", words.Skip(1)) }, 2);
                    // NGUI's click: UICamera sends OnClick to the object under the touch; its ray misses a collider that is off.
                    if (go != null && !NGUIInternal.ColliderOn(go)) Console.WriteLine("host: " + Engine.PathOf(go) + " is not clicked: its collider is off");
                    else if (go != null) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
                    break;
                }
            case "drag":
                {
                    // NGUI's drag and drop: the drag starts on PATH and is released over ONTO.
                    var go = Target(words, 3);
                    if (go == null) break;
                    go.SendMessage("OnDragStart", null, SendMessageOptions.DontRequireReceiver);
                    UICamera.hoveredObject = Engine.FindPath(words[2]);
                    go.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
                    UICamera.hoveredObject = null;
                    break;
                }
            case "send":
                {
                    var go = Target(words, 3);
                    if (go == null) break;
                    string arg = words.Length > 3 ? string.Join(" ", words.Skip(3)) : null;
                    go.SendMessage(words[2], Argument(go, words[2], arg), SendMessageOptions.RequireReceiver);
                    break;
                }
            case "key":
                {
                    if (words.Length < 2) { Console.WriteLine("host: key NAME"); break; }
                    KeyCode key;
                    if (words[1].Equals("back", StringComparison.OrdinalIgnoreCase)) key = KeyCode.Escape;
                    else if (!Enum.TryParse(words[1], true, out key)) { Console.WriteLine("host: no key " + words[1] + " (keys: back, " + string.Join(", ", Enum.GetNames(typeof(KeyCode))) + ")"); break; }
                    Engine.PressKey(key);
                    Engine.RunFrame();
                    break;
                }
            case "touch":
                {
                    // At the screen's centre, or at X Y (screen pixels, from the bottom left).
                    float x, y;
                    if (words.Length < 3) Engine.Tap();
                    else if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) Engine.Tap(new Vector2(x, y));
                    else { Console.WriteLine("host: touch [X Y]"); break; }
                    Engine.RunFrame();
                    break;
                }
            case "pause": Engine.Pause(); break;
            case "resume": Engine.Resume(); break;
            case "screen":
                foreach (var go in Engine.AllObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (var label in go.GetComponents<UILabel>())
                        if (label.enabled) Console.WriteLine(Engine.PathOf(go) + ": " + label.text);
                }
                break;
            case "prefs":
                foreach (var kv in Engine.Prefs()) Console.WriteLine(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("host: " + Usage);
                break;
        }
        return true;
    }

    static GameObject Target(string[] words, int count)
    {
        if (words.Length < count) { Console.WriteLine("host: " + Usage); return null; }
        var go = Engine.FindPath(words[1]);
        if (go == null) Console.WriteLine("host: no object at " + words[1]);
        else if (!go.activeInHierarchy) { Console.WriteLine("host: " + words[1] + " is inactive"); return null; }
        return go;
    }

    // A typed argument in the type of the receiving method's parameter (an int, a bool, an enum...).
    static object Argument(GameObject go, string method, string arg)
    {
        if (arg == null) return null;
        foreach (var c in go.GetComponents<MonoBehaviour>())
            for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ps = m.GetParameters();
                    if (m.Name != method || ps.Length != 1) continue;
                    var pt = ps[0].ParameterType;
                    try
                    {
                        if (pt == typeof(string) || pt == typeof(object)) return arg;
                        if (pt.IsEnum) return Enum.Parse(pt, arg, true);
                        return Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
                    }
                    catch (Exception) { }
                }
        return arg;
    }
}
