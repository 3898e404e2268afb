// Stand-in for the Unity engine (UnityEngine): Time, Debug, PlayerPrefs (a file under GAME_DATA_DIR), Resources
// (files in Resources/ next to the program), Application, Screen, Input (set by the host), and small services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static double _time, _unscaled, _fixedTime;
        static float _delta, _unscaledDelta;
        static bool _inFixed;
        static int _frameCount;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return (float)(_inFixed ? _fixedTime : _time); } }
        public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _delta; } }
        public static float unscaledTime { get { return (float)_unscaled; } }
        public static float unscaledDeltaTime { get { return _unscaledDelta; } }
        /// <summary>
        /// Unlike Unity, where this is wall-clock time since startup, here it is only the sum of
        /// the steps the host passes to BeginFrame. So it stands still between frames and always
        /// equals unscaledTime.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)_unscaled; } }
        internal static int frameCount { get { return _frameCount; } }

        internal static void BeginFrame(float step)
        {
            _frameCount++;
            _unscaledDelta = step;
            _delta = step * timeScale;
            _time += (double)step * timeScale;
            _unscaled += step;
        }
        internal static void BeginFixed() { _inFixed = true; _fixedTime += fixedDeltaTime; }
        internal static void EndFixed() { _inFixed = false; }
        internal static void Reset()
        {
            _time = _unscaled = _fixedTime = 0; _delta = _unscaledDelta = 0;
            _frameCount = 0; _inFixed = false; timeScale = 1; fixedDeltaTime = 0.02f;
        }
    }

    public static class Debug
    {
        internal static void Write(string line)
        {
            lock (Engine.Log) { if (Engine.Log.Count >= 100000) Engine.Log.RemoveRange(0, 50000); Engine.Log.Add(line); }
            if (Engine.Echo) { Console.Out.WriteLine(line); Console.Out.Flush(); }
        }
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        // The stack below the game's own frames (the engine's reflection calls) is left out, as Unity's log does.
        public static void LogException(Exception exception)
        {
            var lines = exception.ToString().Split('\n');
            var keep = new List<string>();
            bool gameFrame = false;
            foreach (var l in lines)
            {
                var t = l.TrimStart();
                bool engine = t.StartsWith("at System.Reflection.") || t.StartsWith("at InvokeStub_") || t.StartsWith("at UnityEngine.Engine.");
                if (engine && gameFrame) continue;
                if (t.StartsWith("at ") && !engine) gameFrame = true;
                keep.Add(l.TrimEnd('\r'));
            }
            Write("Exception: " + string.Join("\n", keep));
        }
        /// <summary>
        /// DrawRay does nothing in this stub; in Unity it draws the ray as a line in the Scene view
        /// for debugging.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        /// <summary>
        /// This only writes a log line here; in the Unity Editor, Debug.Break pauses play.
        /// </summary>
        public static void Break() { Write("Debug.Break"); }
    }

    public static class PlayerPrefs
    {
        // Each value keeps its type, as Unity's do: GetInt on a string key gives the default.
        static SortedDictionary<string, object> prefs;
        static bool changed;
        static string FilePath { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static SortedDictionary<string, object> P { get { if (prefs == null) Load(); return prefs; } }

        internal static void Load()
        {
            prefs = new SortedDictionary<string, object>(StringComparer.Ordinal);
            changed = false;
            if (!File.Exists(FilePath)) return;
            foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
            {
                var v = kv.Value;
                prefs[kv.Key] = v[0] == "int" ? int.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture)
                    : v[0] == "float" ? (object)float.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture) : v[1];
            }
        }
        /// <summary>
        /// Unity keeps PlayerPrefs in a platform store, such as the registry or a plist. This stub
        /// writes every key with its type tag as JSON to PlayerPrefs.json in persistentDataPath,
        /// through a .tmp file that then replaces the old file.
        /// </summary>
        public static void Save()
        {
            var d = new SortedDictionary<string, string[]>(StringComparer.Ordinal);
            foreach (var kv in P)
                d[kv.Key] = kv.Value is int i ? new[] { "int", i.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                    : kv.Value is float f ? new[] { "float", f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }
                    : new[] { "string", (string)kv.Value };
            Directory.CreateDirectory(Application.persistentDataPath);
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(d, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, FilePath, true);
            changed = false;
        }
        internal static void SaveIfChanged() { if (changed) Save(); }
        internal static IEnumerable<KeyValuePair<string, object>> All() { return P; }

        public static bool HasKey(string key) { return P.ContainsKey(key); }
        public static void DeleteKey(string key) { if (P.Remove(key)) changed = true; }
        public static void DeleteAll() { P.Clear(); changed = true; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return P.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { P[key] = value; changed = true; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return P.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { P[key] = value; changed = true; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return P.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { P[key] = value ?? ""; changed = true; }
    }

    public class TextAsset : Object
    {
        internal string _text = "";
        internal byte[] _bytes = new byte[0];
        public string text { get { return _text; } }
        public byte[] bytes { get { return _bytes; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textExtensions = { ".txt", ".csv", ".json" };
        internal static void Reset() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        // A TextAsset when Resources/<path>.txt|.csv|.json exists; other asset types give a blank one; else null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = systemTypeInstance.FullName + ":" + path;
            if (loaded.TryGetValue(key, out var o)) return o;
            var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (var ext in textExtensions)
                {
                    var file = System.IO.Path.Combine(dir, path + ext);
                    if (!File.Exists(file)) continue;
                    var bytes = File.ReadAllBytes(file);
                    var ta = new TextAsset { _bytes = bytes, _text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF') };
                    ta.name = System.IO.Path.GetFileName(path);
                    return loaded[key] = ta;
                }
                return null;
            }
            if (systemTypeInstance.IsAbstract || !typeof(Object).IsAssignableFrom(systemTypeInstance)) return null;
            Object blank;
            if (systemTypeInstance == typeof(GameObject))
            {
                Engine.makingAsset = true;
                try { blank = new GameObject(System.IO.Path.GetFileName(path)); }
                finally { Engine.makingAsset = false; }
            }
            else
            {
                blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
                blank.name = System.IO.Path.GetFileName(path);
            }
            return loaded[key] = blank;
        }
    }

    public static class Application
    {
        static string quitMessage;
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get; internal set; } = -1;
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>The folder the setting GAME_DATA_DIR names (default: the user's local data folder, "Game").</summary>
        public static string persistentDataPath
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(d)) d = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
                return d;
            }
        }
        internal static bool quitRequested;
        public static void LoadLevel(string name) { Engine.QueueLoad(name, false); }
        public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index) ?? "#" + index); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.QueueLoad(levelName, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Engine.QueueLoad(levelName, true); }
        /// <summary>
        /// This only logs the address here; Unity hands it to the system, which opens it, for
        /// example in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Unity closes the running player; this stub only sets quitRequested and logs the call.
        /// </summary>
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 800;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The fullscreen argument is ignored in this stub, while Unity uses it to switch between
        /// fullscreen and windowed mode.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
        internal static void Reset() { width = 1280; height = 800; sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode { None = 0, Escape = 27, RightArrow = 275, LeftArrow = 276 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        internal TouchPhase _phase;
        internal Vector2 _position;
        public TouchPhase phase { get { return _phase; } }
        public Vector2 position { get { return _position; } }
    }

    // The host sets it (Engine.PressKey, Engine.Tap): a key or a tap is down for one frame and up the next.
    public static class Input
    {
        static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector2? queuedTap;
        static Touch[] _touches = new Touch[0];
        static bool mouseDown, mouseUp;
        static Vector3 _mouse;
        public static Vector3 acceleration = new Vector3(0, 0, -1);

        internal static void Press(KeyCode k) { queued.Add(k); }
        internal static void Tap(Vector2 p) { queuedTap = p; }
        internal static void Reset()
        {
            queued.Clear(); down.Clear(); up.Clear(); queuedTap = null; _touches = new Touch[0];
            mouseDown = mouseUp = false; _mouse = Vector3.zero; acceleration = new Vector3(0, 0, -1);
        }
        internal static void BeginFrame()
        {
            up = down;
            down = queued;
            queued = new HashSet<KeyCode>();
            mouseUp = mouseDown;
            _touches = mouseUp ? new[] { new Touch { _phase = TouchPhase.Ended, _position = _mouse } } : new Touch[0];
            mouseDown = queuedTap.HasValue;
            if (mouseDown)
            {
                _mouse = queuedTap.Value;
                _touches = new[] { new Touch { _phase = TouchPhase.Began, _position = queuedTap.Value } };
                queuedTap = null;
            }
        }

        public static bool GetKey(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static Vector3 mousePosition { get { return _mouse; } }
        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static Touch GetTouch(int index) { return _touches[index]; }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        static int nextLayer = 8;
        int _mask;
        public int value { get { return _mask; } set { _mask = value; } }
        public static implicit operator int(LayerMask m) { return m._mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { _mask = i }; }
        // The project's layer names are not here: a new name gets the next free user layer (8..31), always the same one.
        public static int NameToLayer(string layerName)
        {
            if (layers.TryGetValue(layerName, out var l)) return l;
            // Unity returns -1 for any name not defined in the project's layer settings. This stub
            // returns -1 only after it has handed out all 24 user layers, 8 through 31.
            if (nextLayer > 31) return -1;
            return layers[layerName] = nextLayer++;
        }
    }

    public static class SystemInfo
    {
        // A stable id kept in the data folder, so each fresh GAME_DATA_DIR is a new device.
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = System.IO.Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                Directory.CreateDirectory(Application.persistentDataPath);
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
    }

    public class LocalUser
    {
        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
    }
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        public static LocalUser localUser { get { return user; } }
    }
}
