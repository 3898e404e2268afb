// Stand-in for the Unity engine (UnityEngine): WWW as a real HTTP GET (HttpClient; only this machine is
// reachable), and AndroidJavaClass/AndroidJavaObject handing calls to the C# stand-ins of the Java classes
// (stubs/Android registers them here; a class with no stand-in does nothing and returns defaults).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<HttpResponseMessage> request;
        bool finished;
        byte[] _bytes = new byte[0];
        string _error;

        public WWW(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                Done("malformed URL: " + url);
            else if (!IsThisMachine(uri.Host))
                Done("blocked: only this machine is reachable (" + uri.Host + ")");
            else
                request = client.GetAsync(uri);
        }

        static bool IsThisMachine(string host)
        {
            if (host == "localhost") return true;
            return IPAddress.TryParse(host.Trim('[', ']'), out var ip) && IPAddress.IsLoopback(ip);
        }

        void Done(string error) { _error = error; finished = true; }

        // The request is waited for when first asked about, so a run takes the same frames every time.
        void Finish()
        {
            if (finished) return;
            finished = true;
            try
            {
                var resp = request.GetAwaiter().GetResult();
                _bytes = resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception e) { _error = e.GetBaseException().Message; }
        }

        /// <summary>
        /// Unity reports false until the download ends; here the getter waits instead, so it is
        /// always true and progress is always 1.
        /// </summary>
        public bool isDone { get { Finish(); return true; } }
        public float progress { get { Finish(); return 1f; } }
        public string error { get { Finish(); return _error; } }
        public string text { get { Finish(); return System.Text.Encoding.UTF8.GetString(_bytes); } }
        public Texture2D texture { get { Finish(); var t = new Texture2D(); t.LoadImage(_bytes); return t; } }
        public AssetBundle assetBundle { get { Finish(); return _error == null ? new AssetBundle() : null; } }
        public void Dispose() { }

        /// <summary>
        /// The version and the cache are ignored, so every call downloads again.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
    }

    /// <summary>Marks a C# class as the stand-in of a Java class: its static members answer AndroidJavaClass
    /// calls, its instances stand for Java objects (constructors, instance methods, fields or properties).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JavaClassAttribute : Attribute
    {
        public readonly string Name;
        public JavaClassAttribute(string javaClassName) { Name = javaClassName; }
    }

    /// <summary>The registry of Java-side stand-ins (by Java class name).</summary>
    public static class AndroidJavaStandIns
    {
        static Dictionary<string, Type> classes;
        static readonly object gate = new object();

        /// <summary>Registers (or replaces) the stand-in of a Java class.</summary>
        public static void Register(string javaClassName, Type standIn) { lock (gate) { Scan(); classes[javaClassName] = standIn; } }

        internal static Type Find(string javaClassName)
        {
            lock (gate) { Scan(); return javaClassName != null && classes.TryGetValue(javaClassName, out var t) ? t : null; }
        }

        // Classes marked [JavaClass("...")] register themselves.
        static void Scan()
        {
            if (classes != null) return;
            classes = new Dictionary<string, Type>();
            foreach (var t in typeof(AndroidJavaStandIns).Assembly.GetTypes())
                foreach (JavaClassAttribute a in t.GetCustomAttributes(typeof(JavaClassAttribute), false)) classes[a.Name] = t;
        }

        /// <summary>What Java's UnityPlayer.UnitySendMessage does: SendMessage to the active object of that name,
        /// on the main loop at the start of the next frame (safe from any thread).</summary>
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            Engine.Post(() =>
            {
                var go = GameObject.Find(gameObjectName);
                if (go == null) Debug.Log("UnitySendMessage: object " + gameObjectName + " not found!");
                else go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
            });
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal Type standIn;
        internal object target;

        public AndroidJavaObject(string className, params object[] args)
        {
            standIn = AndroidJavaStandIns.Find(className);
            if (standIn == null) return;
            var a = Unwrap(args);
            var ctor = standIn.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == a.Length);
            if (ctor != null) target = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, Convert(ctor.GetParameters(), a), null);
        }
        internal AndroidJavaObject(Type standIn, object target) { this.standIn = standIn; this.target = target; }
        protected AndroidJavaObject() { }

        public void Dispose() { }
        public void Call(string methodName, params object[] args) { if (target != null) Invoke(target, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return target == null ? default(T) : Result<T>(Invoke(target, methodName, args)); }

        internal object Invoke(object instance, string name, object[] args)
        {
            if (standIn == null) return null;
            var a = Unwrap(args);
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var m = standIn.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length);
            // Unity throws when no Java method matches; here a missing name or argument count
            // gives null, which Call<T> turns into default.
            if (m == null) return null;
            return m.Invoke(instance, BindingFlags.DoNotWrapExceptions, null, Convert(m.GetParameters(), a), null);
        }

        internal object Read(object instance, string name)
        {
            if (standIn == null) return null;
            var flags = BindingFlags.Public | (instance == null ? BindingFlags.Static : BindingFlags.Instance);
            var f = standIn.GetField(name, flags);
            if (f != null) return f.GetValue(instance);
            var p = standIn.GetProperty(name, flags);
            return p != null ? p.GetValue(instance) : null;
        }

        internal static T Result<T>(object r)
        {
            if (r == null) return default(T);
            if (r is T t) return t;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r.GetType(), r);
            return (T)System.Convert.ChangeType(r, typeof(T));
        }

        static object[] Unwrap(object[] args) { return args ?? new object[0]; }

        static object[] Convert(ParameterInfo[] ps, object[] args)
        {
            var r = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                r[i] = args[i] is AndroidJavaObject j && !ps[i].ParameterType.IsInstanceOfType(j) ? j.target : args[i];
            return r;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { standIn = AndroidJavaStandIns.Find(className); }
        public void CallStatic(string methodName, params object[] args) { Invoke(null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(null, methodName, args)); }
        public T GetStatic<T>(string fieldName) { return Result<T>(Read(null, fieldName)); }
    }
}
