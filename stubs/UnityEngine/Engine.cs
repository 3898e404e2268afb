// Stand-in for the Unity engine (UnityEngine): the world and its frame loop (lifecycle messages, coroutines,
// Invoke, SendMessage, Destroy, Instantiate, scene loading and the scene stand-in), plus the host API
// (class Engine) that start/ and the tests drive it with. Unity itself has no Engine class.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float wakeTime;
        internal int yieldFrame;
        internal bool yieldAtEnd;
        internal bool done;
    }
    /// <summary>
    /// Only isDone and progress exist here, and they are set when the queued load runs at the end
    /// of a frame; Unity's AsyncOperation also has allowSceneActivation and priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool _done;
        internal float _progress;
        public bool isDone { get { return _done; } }
        public float progress { get { return _progress; } }
    }

    public static class Engine
    {
        // ---------------------------------------------------------------- host API
        /// <summary>Scaled time that one frame takes (seconds); Time.fixedDeltaTime matches it, so one FixedUpdate a frame.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>Every log line since the last Reset ("Warning: ", "Error: " and "Exception: " prefixes).</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Print log lines to standard output as they come (the host's log).</summary>
        public static bool Echo = true;

        /// <summary>Registers the builder of a scene: it makes the scene's root objects (placeholders).</summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = builder;
        }
        /// <summary>Loads a scene now, as Application.LoadLevel would at the end of a frame.</summary>
        public static void LoadScene(string name, bool additive = false) { LoadNow(name, additive); }
        /// <summary>Runs one frame.</summary>
        public static void RunFrame() { Frame(); }
        /// <summary>Destroys the world (no callbacks), clears time, input, coroutines and the engine's statics,
        /// and reads PlayerPrefs again from GAME_DATA_DIR. Registered scenes stay.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go._destroyed = true; foreach (var c in go._comps) c._destroyed = true; }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); timed.Clear(); pendingDestroy.Clear();
            pendingLoads.Clear(); sceneMade.Clear(); building = null; posted.Clear(); Log.Clear();
            Time.Reset(); Input.Reset(); Physics.Reset(); Resources.Reset(); Screen.Reset();
            // Every Reset reseeds Random with the fixed seed 1, so the same draws come back run
            // after run; Unity seeds its Random differently at each startup.
            Random.rng = new System.Random(1);
            Application.loadedLevelName = ""; Application.loadedLevel = -1; Application.quitRequested = false;
            inEndPass = false; fixedAccum = 0; paused = false;
            PlayerPrefs.Load();
        }
        /// <summary>The key is down during the next frame (GetKeyDown, GetKey), and up the frame after (GetKeyUp).</summary>
        public static void PressKey(KeyCode key) { Input.Press(key); }
        /// <summary>One tap during the next frame: mouse button 0 down and a touch that begins (screen centre by default).</summary>
        public static void Tap(Vector2? position = null) { Input.Tap(position ?? new Vector2(Screen.width / 2f, Screen.height / 2f)); }
        /// <summary>The app goes to the background: OnApplicationPause(true) on every behaviour; PlayerPrefs are saved.</summary>
        public static void Pause() { if (paused) return; paused = true; SendAll("OnApplicationPause", true); PlayerPrefs.Save(); }
        /// <summary>The app comes back: OnApplicationPause(false) on every behaviour.</summary>
        public static void Resume() { if (!paused) return; paused = false; SendAll("OnApplicationPause", false); }
        /// <summary>OnApplicationQuit on every behaviour, then PlayerPrefs are saved.</summary>
        public static void Quit() { SendAll("OnApplicationQuit", null); PlayerPrefs.Save(); }
        /// <summary>The PlayerPrefs as saved in the file (unsaved changes are saved first), sorted by key.</summary>
        public static List<KeyValuePair<string, object>> Prefs() { PlayerPrefs.SaveIfChanged(); return PlayerPrefs.All().ToList(); }
        /// <summary>Drops the PlayerPrefs in memory and reads them again from the file in GAME_DATA_DIR.</summary>
        public static void ReloadPrefs() { PlayerPrefs.Load(); }
        /// <summary>True once the game has called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.quitRequested; } }
        /// <summary>Runs an action on the main loop at the start of the next frame (safe from any thread).</summary>
        public static void Post(Action action) { posted.Enqueue(action); }
        /// <summary>The root objects of the scene, in order.</summary>
        public static List<GameObject> Roots() { return objects.Where(g => !g._destroyed && g._tr._parent == null).ToList(); }
        /// <summary>The object at a hierarchy path of names from the root ("UIRoot/Panel/Button"); active ones first.</summary>
        public static GameObject FindPath(string path)
        {
            var parts = path.Trim('/').Split('/');
            GameObject found = null;
            foreach (var root in Roots())
            {
                if (root._name != parts[0]) continue;
                var go = Descend(root, parts, 1);
                if (go != null && (found == null || go.activeInHierarchy && !found.activeInHierarchy)) found = go;
            }
            return found;
        }
        /// <summary>For scene builders: the object at a path from the root, making each missing one (placeholders).</summary>
        /// <summary>For scene builders: these serialized fields of the component are empty in the scene, so they stay null.</summary>
        public static void LeaveEmpty(Component comp, params string[] fields)
        {
            (comp._leftEmpty ??= new HashSet<string>()).UnionWith(fields);
        }

        /// <summary>For scene builders: the object carries no component of these types (GetComponent gives null), in its copies too.</summary>
        public static void LeaveOut(GameObject go, params Type[] types)
        {
            (go._lacks ??= new HashSet<Type>()).UnionWith(types);
        }

        public static GameObject Path(string path)
        {
            var parts = path.Trim('/').Split('/');
            GameObject go = Roots().FirstOrDefault(r => r._name == parts[0]) ?? new GameObject(parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                var next = go._tr._children.FirstOrDefault(c => c._go._name == parts[i]);
                go = next != null ? next._go : MakeChild(go, parts[i]);
            }
            return go;
        }
        /// <summary>The path of an object: names from its root.</summary>
        public static string PathOf(GameObject go)
        {
            var s = go._name;
            for (var t = go._tr._parent; t != null; t = t._parent) s = t._go._name + "/" + s;
            return s;
        }
        /// <summary>Every live object of the scene in hierarchy order (depth first), inactive ones too.</summary>
        public static List<GameObject> AllObjects()
        {
            var l = new List<GameObject>();
            foreach (var r in Roots()) l.AddRange(Tree(r, true));
            return l;
        }

        // ---------------------------------------------------------------- world state
        internal static int nextId;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal class InvokeEntry { public MonoBehaviour owner; public string method; public float time, repeat; }
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<float, Object>> timed = new List<KeyValuePair<float, Object>>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly List<Component> sceneMade = new List<Component>();
        static List<Component> loadingMade;  // while a scene loads: its own components (a scene refers only to itself)
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static List<GameObject> building;   // objects made while a scene builder runs
        internal static bool makingAsset;
        static bool inEndPass;
        static float fixedAccum;
        static bool paused;

        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g._destroyed).ToList(); }

        internal static void OnCreate(GameObject go)
        {
            if (makingAsset) { go._asset = true; go._placeholder = true; return; }
            objects.Add(go);
            if (building != null) { go._placeholder = true; go._pending = true; building.Add(go); }
        }

        internal static GameObject MakeChild(GameObject parent, string name)
        {
            bool was = makingAsset;
            makingAsset = parent._asset;
            var go = new GameObject(name);
            makingAsset = was;
            go._placeholder = true;
            go._pending = parent._pending;
            go._tr._parent = parent._tr;
            parent._tr._children.Add(go._tr);
            return go;
        }

        internal static Type FindType(string name)
        {
            if (typeCache.TryGetValue(name, out var t)) return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); } catch (ReflectionTypeLoadException) { }
                if (t != null) break;
            }
            return typeCache[name] = t;
        }
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        // Depth first: the object and its descendants (only active ones unless includeInactive).
        internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            var l = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (g._destroyed || !includeInactive && !g.activeInHierarchy) return;
                l.Add(g);
                foreach (var c in g._tr._children.ToArray()) Walk(c._go);
            }
            Walk(go);
            return l;
        }

        static GameObject Descend(GameObject go, string[] parts, int i)
        {
            if (i == parts.Length) return go;
            GameObject best = null;
            foreach (var c in go._tr._children)
            {
                if (c._go._name != parts[i] || c._go._destroyed) continue;
                var r = Descend(c._go, parts, i + 1);
                if (r != null && (best == null || r.activeInHierarchy && !best.activeInHierarchy)) best = r;
            }
            return best;
        }

        // GameObject.Find: an active object by name, or by path ("a/b", "/a/b" from a root).
        internal static GameObject FindByName(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                foreach (var go in LiveObjects())
                {
                    if (go._name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                    var t = go._tr; int i = parts.Length - 1;
                    while (i > 0 && t._parent != null && t._parent._go._name == parts[i - 1]) { t = t._parent; i--; }
                    if (i == 0 && (!name.StartsWith("/") || t._parent == null)) return go;
                }
                return null;
            }
            foreach (var go in LiveObjects()) if (go._name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal static IEnumerable<Component> SceneComponents(Type type, bool includeInactive)
        {
            foreach (var go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (var c in go._comps.ToArray()) if (type.IsInstanceOfType(c) && !c._destroyed) yield return c;
            }
        }

        // ---------------------------------------------------------------- components and lifecycle
        internal static Component AddComponent(GameObject go, Type type, bool auto)
        {
            if (go._destroyed) return null;
            if (type == typeof(Transform)) return go._tr;
            if (type == typeof(Collider) && auto) type = typeof(BoxCollider);
            if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                if (!auto) Debug.LogError("AddComponent: can't add " + type + " to " + go._name);
                return null;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && !go._comps.Any(c => req.IsInstanceOfType(c))) AddComponent(go, req, auto);
            var comp = (Component)Activator.CreateInstance(type, true);
            comp._go = go;
            go._comps.Add(comp);
            if (comp is MonoBehaviour b) behaviours.Add(b);
            if (auto) Fill(comp);
            if (comp is MonoBehaviour mb && !go._pending) Sync(mb);
            return comp;
        }

        // Awake when the object is first active; OnEnable/OnDisable as "active and enabled" changes.
        internal static void Sync(MonoBehaviour b)
        {
            var go = b._go;
            if (b._destroyed || ReferenceEquals(go, null)) return;
            bool act = !go._pending && !go._asset && !go._destroyed && go.activeInHierarchy;
            if (act && !b._awoken)
            {
                b._awoken = true;
                CallMessage(b, "Awake");
                act = !b._destroyed && go.activeInHierarchy;
            }
            bool on = act && b.enabled && b._awoken && !b._destroyed;
            if (on && !b._on) { b._on = true; CallMessage(b, "OnEnable"); }
            else if (!on && b._on) { b._on = false; CallMessage(b, "OnDisable"); }
            if (!act) StopCoroutines(b, c => true);
        }

        internal static void SyncTree(GameObject go)
        {
            if (go._pending) return;
            foreach (var c in go._comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
            foreach (var t in go._tr._children.ToArray()) SyncTree(t._go);
        }

        class Messages { public MethodInfo Update, FixedUpdate, LateUpdate; public Dictionary<string, MethodInfo[]> byName = new Dictionary<string, MethodInfo[]>(); }
        static readonly Dictionary<Type, Messages> msgCache = new Dictionary<Type, Messages>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static Messages MessagesOf(Type t)
        {
            if (msgCache.TryGetValue(t, out var m)) return m;
            m = new Messages();
            msgCache[t] = m;
            m.Update = Zero(t, "Update"); m.FixedUpdate = Zero(t, "FixedUpdate"); m.LateUpdate = Zero(t, "LateUpdate");
            return m;
        }
        static MethodInfo Zero(Type t, string name) { return MethodsNamed(t, name).FirstOrDefault(x => x.GetParameters().Length == 0); }

        // The methods of that name, most derived first (what SendMessage can reach).
        static MethodInfo[] MethodsNamed(Type t, string name)
        {
            var m = MessagesOf(t);
            if (m.byName.TryGetValue(name, out var r)) return r;
            var l = new List<MethodInfo>();
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                foreach (var mi in k.GetMethods(AnyInstance))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1
                        && !l.Any(x => x.GetParameters().Length == mi.GetParameters().Length && x.GetBaseDefinition() == mi.GetBaseDefinition()))
                        l.Add(mi);
            return m.byName[name] = l.ToArray();
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { LogException(e); return null; }
        }

        internal static void LogException(Exception e) { Debug.LogException(e); }

        // A lifecycle message with no argument; a coroutine (IEnumerator) result is started.
        internal static void CallMessage(MonoBehaviour b, string name)
        {
            var m = name == "Update" ? MessagesOf(b.GetType()).Update : name == "FixedUpdate" ? MessagesOf(b.GetType()).FixedUpdate
                : name == "LateUpdate" ? MessagesOf(b.GetType()).LateUpdate : Zero(b.GetType(), name);
            if (m == null) return;
            var r = Call(b, m, null);
            if (r is IEnumerator e && !b._destroyed) StartCoroutine(b, e, name);
        }

        // Calls the method of that name on one behaviour (0 or 1 argument); returns its result.
        internal static object CallByName(MonoBehaviour b, string name, object arg) { CallOn(b, name, arg, out var r, false); return r; }

        static bool CallOn(Component target, string name, object arg, out object result, bool startCoroutine = true)
        {
            result = null;
            var ms = MethodsNamed(target.GetType(), name);
            if (ms.Length == 0) return false;
            MethodInfo pick = null;
            foreach (var m in ms)
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
            }
            if (pick == null) pick = ms.FirstOrDefault(m => m.GetParameters().Length == 0) ?? ms[0];
            var pars = pick.GetParameters();
            object[] args = pars.Length == 0 ? null : new[] { arg != null && pars[0].ParameterType.IsInstanceOfType(arg) ? arg
                : pars[0].ParameterType.IsValueType ? Activator.CreateInstance(pars[0].ParameterType) : null };
            result = Call(target, pick, args);
            if (startCoroutine && result is IEnumerator e && target is MonoBehaviour b && !b._destroyed) StartCoroutine(b, e, name);
            return true;
        }

        // SendMessage: every MonoBehaviour of an active object (disabled ones too).
        internal static bool Send(GameObject go, string name, object arg, SendMessageOptions options)
        {
            bool any = false;
            if (!go._destroyed && go.activeInHierarchy)
                foreach (var c in go._comps.ToArray())
                    if (c is MonoBehaviour && !c._destroyed) any |= CallOn(c, name, arg, out _);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
            return any;
        }

        // A physics message: sent to disabled behaviours too, no receiver needed.
        internal static void Message(GameObject go, string name, object arg) { Send(go, name, arg, SendMessageOptions.DontRequireReceiver); }

        static void SendAll(string name, object arg)
        {
            foreach (var b in behaviours.ToArray()) if (!b._destroyed && !b._go._asset && b._go.activeInHierarchy) CallOn(b, name, arg, out _);
        }

        // ---------------------------------------------------------------- coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner._go.activeInHierarchy || owner._go._asset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner._go._name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldFrame = Time.frameCount;
                co.yieldAtEnd = inEndPass;
                if (cur is WaitForSeconds w) co.wakeTime = Time.time + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in coroutines.ToArray()) if (co.owner == (object)owner && which(co)) { co.done = true; coroutines.Remove(co); }
        }

        // Resumes the coroutines whose wait is over; endOfFrame picks the WaitForEndOfFrame ones.
        static void RunCoroutines(bool endOfFrame)
        {
            inEndPass = endOfFrame;
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.yieldFrame == Time.frameCount && (!(co.wait is WaitForEndOfFrame) || co.yieldAtEnd)) continue;
                if (co.owner._destroyed) { Finish(co); continue; }
                var w = co.wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.wakeTime;
                else if (w is Coroutine c) ready = c.done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else if (w is WWW www) ready = www.isDone;
                else ready = true;
                if (ready) Step(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner._destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.time || !invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.time += inv.repeat; else invokes.Remove(inv);
                if (!CallOn(inv.owner, inv.method, null, out _, false))
                    Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            }
        }

        // ---------------------------------------------------------------- destroying
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (t > 0) timed.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) DestroyComponent(c);
            else obj._destroyed = true;
        }

        static void DestroyObject(GameObject go)
        {
            if (go._destroyed || go._dying) return;
            go._dying = true;
            foreach (var c in go._comps.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var t in go._tr._children.ToArray()) DestroyObject(t._go);
            if (go._tr._parent != null) go._tr._parent._children.Remove(go._tr);
            go._tr._parent = null;
            go._destroyed = true;
            go._tr._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c is MonoBehaviour b)
            {
                if (b._on) { b._on = false; CallMessage(b, "OnDisable"); }
                if (b._awoken) CallMessage(b, "OnDestroy");
                StopCoroutines(b, x => true);
                invokes.RemoveAll(i => i.owner == (object)b);
            }
            c._destroyed = true;
            c._go._comps.Remove(c);
        }

        static void RunDestroys()
        {
            for (int i = timed.Count - 1; i >= 0; i--)
                if (timed[i].Key <= Time.time) { if (!pendingDestroy.Contains(timed[i].Value)) pendingDestroy.Add(timed[i].Value); timed.RemoveAt(i); }
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g._destroyed);
            behaviours.RemoveAll(b => b._destroyed);
        }

        // ---------------------------------------------------------------- the frame
        static void Frame()
        {
            // Each frame moves scaled time on by the fixed FrameTime (0.02 s unless the host
            // changes it), whatever real time has passed. In Unity, deltaTime follows the real
            // length of the frame.
            Time.BeginFrame(FrameTime);
            Input.BeginFrame();
            while (posted.TryDequeue(out var a)) { try { a(); } catch (Exception e) { LogException(e); } }
            RunStarts();
            fixedAccum += Time.deltaTime;
            while (Time.fixedDeltaTime > 0 && fixedAccum >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Time.BeginFixed();
                foreach (var b in behaviours.ToArray()) if (b._on && b._started && !b._destroyed) CallMessage(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.EndFixed();
            }
            RunStarts();
            foreach (var b in behaviours.ToArray()) if (b._on && b._started && !b._destroyed) CallMessage(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in behaviours.ToArray()) if (b._on && b._started && !b._destroyed) CallMessage(b, "LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume here, before RunDestroys. An object
            // given to Destroy earlier in this frame is therefore still alive to them. Unity
            // carries out such destroys before rendering, which comes before WaitForEndOfFrame.
            RunCoroutines(true);
            inEndPass = false;
            RunDestroys();
            while (pendingLoads.Count > 0)
            {
                var l = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                LoadNow(l.Key.TrimStart('+'), l.Key.StartsWith("+"));
                if (l.Value != null) { l.Value._progress = 1; l.Value._done = true; }
            }
            // Changed PlayerPrefs are written to the file at the end of every frame. Unity writes
            // them only on PlayerPrefs.Save and when the application quits, so here nothing set
            // during a frame is lost if the process stops.
            PlayerPrefs.SaveIfChanged();
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (b._on && !b._started && !b._destroyed) { b._started = true; CallMessage(b, "Start"); }
        }

        // ---------------------------------------------------------------- scenes
        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(new KeyValuePair<string, AsyncOperation>((additive ? "+" : "") + name, op));
            return op;
        }
        internal static string SceneName(int index) { return index >= 0 && index < sceneOrder.Count ? sceneOrder[index] : null; }

        static void LoadNow(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out var builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
            {
                foreach (var root in Roots()) if (!root._keep) DestroyObject(root);
                objects.RemoveAll(g => g._destroyed);
                behaviours.RemoveAll(b => b._destroyed);
                sceneMade.RemoveAll(c => c._destroyed);
                Application.loadedLevelName = name;
                Application.loadedLevel = sceneOrder.IndexOf(name);
            }
            var built = new List<GameObject>();
            building = built;
            try { builder(); }
            catch (Exception e) { LogException(e); }
            loadingMade = built.SelectMany(go => go._comps.Where(c => !(c is Transform))).ToList();
            sceneMade.AddRange(loadingMade);
            // The scene stand-in: serialized fields are filled before any Awake (objects made meanwhile join the scene).
            for (int i = 0; i < built.Count; i++) foreach (var c in built[i]._comps.ToArray()) Fill(c);
            building = null; loadingMade = null;
            foreach (var go in built) go._pending = false;
            foreach (var go in built) foreach (var c in go._comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
        }

        // ---------------------------------------------------------------- the scene stand-in
        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        static bool IsEngineType(Type t) { return t.Namespace == "UnityEngine"; }

        // Fills the still-null serialized fields of a placeholder's component, as the missing scene data would.
        internal static void Fill(Component comp)
        {
            var go = comp._go;
            if (!go._placeholder) return;
            comp.FillBlank();
            for (var t = comp.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance))
                {
                    if (!IsSerialized(f) || (comp._leftEmpty != null && comp._leftEmpty.Contains(f.Name))) continue;
                    var v = f.GetValue(comp);
                    if (typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        // A [HideInInspector] reference is never set in a scene: the game's code sets it.
                        if (Object.Alive(v as Object) || f.IsDefined(typeof(HideInInspector), false)) continue;
                        var r = FillReference(go, f.Name, f.FieldType);
                        if (r != null) f.SetValue(comp, r);
                    }
                    else if (v == null) f.SetValue(comp, Blank(f.FieldType, 0));
                }
        }

        static object FillReference(GameObject go, string name, Type type)
        {
            var child = go._tr._children.FirstOrDefault(c => c._go._name == name && !c._go._destroyed)?._go;
            if (type == typeof(GameObject) || type == typeof(Transform))
            {
                if (child == null) child = MakeChild(go, name);
                return type == typeof(GameObject) ? (object)child : child._tr;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (child != null) return child.GetComponent(type);
                for (var t = go._tr; t != null; t = t._parent)
                    foreach (var c in t._go._comps) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
                // While a scene is built or loads, only its own (a scene refers to nothing outside it).
                var scene = loadingMade ?? (building != null ? building.SelectMany(g => g._comps) : sceneMade);
                var made = go._asset ? null : scene.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));   // nor a prefab's
                if (made != null) return made;
                if (type.IsAbstract && type != typeof(Collider)) return null;
                return AddComponent(MakeChild(go, name), type, true);
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // What Unity's deserializer gives a null serialized field: "", an empty array or list, a new [Serializable] object.
        static object Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray && t.GetArrayRank() == 1) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (depth < 3 && t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var o = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (IsSerialized(f) && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) == null) f.SetValue(o, Blank(f.FieldType, depth + 1));
                return o;
            }
            return null;
        }

        // ---------------------------------------------------------------- Instantiate
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?._go;
            if (src == null)
            {
                // A plain Object, not a GameObject or component, is copied memberwise here.
                // Reference fields such as lists, arrays and nested objects are shared between the
                // original and the copy. Unity copies the serialized data of such an object, so
                // its clone gets lists of its own.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy._id = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var made = new List<GameObject>();
            GameObject CopyTree(GameObject s, Transform parent)
            {
                var g = new GameObject(s._name);
                g._pending = true; g._placeholder = s._placeholder; g._lacks = s._lacks; g._activeSelf = s._activeSelf; g.tag = s.tag; g.layer = s.layer;
                made.Add(g);
                map[s] = g; map[s._tr] = g._tr;
                g._tr._lp = s._tr._lp; g._tr._lr = s._tr._lr; g._tr._ls = s._tr._ls;
                if (parent != null) { g._tr._parent = parent; parent._children.Add(g._tr); }
                foreach (var c in s._comps)
                {
                    if (c is Transform || c._destroyed) continue;
                    var n = (Component)Activator.CreateInstance(c.GetType(), true);
                    n._go = g; n._leftEmpty = c._leftEmpty;
                    g._comps.Add(n);
                    if (n is MonoBehaviour b) behaviours.Add(b);
                    map[c] = n;
                    pairs.Add(new KeyValuePair<Component, Component>(c, n));
                }
                foreach (var t in s._tr._children) if (!t._go._destroyed) CopyTree(t._go, g._tr);
                return g;
            }
            var root = CopyTree(src, null);
            root._name += "(Clone)";
            if (position.HasValue) root._tr._lp = position.Value;
            if (rotation.HasValue) root._tr._lr = rotation.Value;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            foreach (var p in pairs) Fill(p.Value);
            foreach (var g in made) g._pending = false;
            SyncTree(root);
            return original is Component ? (Object)map[original] : root;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance))
                {
                    if (f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool engine = IsEngineType(t);
                    if (!engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    var v = f.GetValue(src);
                    if (!engine && v != null && !Serializable(v.GetType())) continue;
                    f.SetValue(dst, CopyValue(v, map, depth));
                }
        }

        static bool Serializable(Type t)
        {
            // Any struct passes this test, even one without [Serializable], so its value is
            // carried into the clone. Unity leaves the field of a struct type it cannot serialize
            // at its default or initializer value in the copy.
            return t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in list) n.Add(CopyValue(x, map, depth));
                return n;
            }
            // Dictionaries are copied into the clone here. Unity does not serialize Dictionary
            // fields, so its clone gets whatever the field initializer or constructor sets.
            if (v is IDictionary d && v.GetType().IsGenericType)
            {
                var n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in d) n[e.Key] = CopyValue(e.Value, map, depth);
                return n;
            }
            // Past eight levels of nested objects, the object itself is shared with the copy
            // rather than copied. Unity's serializer goes down to ten levels and stops there.
            if (depth < 8 && v.GetType().IsSerializable && !(v is Delegate) && v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(v.GetType(), true);
                map[v] = n;
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
