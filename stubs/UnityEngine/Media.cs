// Stand-in for the Unity engine (UnityEngine): rendering, camera, audio, animation and particle stand-ins.
// Nothing is drawn or heard; they keep what is set, and animations and sounds end after their length.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps whatever values are set on renderers, materials, cameras, audio and animation. Camera
    /// projects points from the Screen size, fieldOfView and its own transform. AudioSource and
    /// AnimationState count as playing from a start time plus a clip length that is always 0 here.
    /// </summary>
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>
        /// Unity returns every material on the renderer; here the array always holds the one
        /// material, and setting it keeps only the first element.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { if (value != null && value.Length > 0) material = value[0]; } }
        /// <summary>
        /// Unity gives the world bounds of what is drawn; here the box is centred on the position,
        /// with the lossy scale as its size.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        internal override void FillBlank() { if (sprite == null) sprite = new Sprite { name = name }; }
    }

    public class LineRenderer : Renderer
    {
        internal Vector3[] positions = new Vector3[2];
        internal float startWidth = 1, endWidth = 1;
        public void SetPosition(int index, Vector3 position)
        {
            if (index >= positions.Length) Array.Resize(ref positions, index + 1);
            positions[index] = position;
        }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity gives null for an unknown shader name; this stub always returns a new Shader.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    public class Texture : Object
    {
        internal int _width, _height;
        public int width { get { return _width; } }
        public int height { get { return _height; } }
    }

    public class Texture2D : Texture
    {
        internal byte[] data = new byte[0];
        public Texture2D(int width, int height) { _width = width; _height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        internal Texture2D() { }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        // The bytes are kept as they are: nothing decodes or draws images here.
        public bool LoadImage(byte[] bytes) { data = bytes ?? new byte[0]; return data.Length > 0; }
        /// <summary>
        /// Unity encodes the pixels; this returns a copy of the bytes last loaded, and LoadImage
        /// leaves width and height unchanged where Unity resizes the texture.
        /// </summary>
        public byte[] EncodeToPNG() { return (byte[])data.Clone(); }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
    }

    public class Sprite : Object { }

    public enum TransparencySortMode { Default = 0, Perspective = 1, Orthographic = 2 }

    public class Camera : Behaviour
    {
        public float depth;
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;
        public TransparencySortMode transparencySortMode;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.LiveObjects())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (var c in go._comps) if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }
        // Perspective projection of the camera looking along its forward axis; z is the distance in front.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Math.Max(local.z, 1e-4f);
            return new Vector3((local.x / (h * aspect) + 1) * 0.5f * Screen.width, (local.y / h + 1) * 0.5f * Screen.height, local.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var p = WorldToScreenPoint(position);
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
            var local = new Vector3((position.x * 2 - 1) * h * aspect, (position.y * 2 - 1) * h, position.z);
            return transform.position + transform.rotation * local;
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var far = ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, 1));
            return new Ray(transform.position, far - transform.position);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Unity reports the clip's real duration; here it is always 0, so a source that does not
        /// loop stops counting as playing once unscaledTime moves on.
        /// </summary>
        public float length { get { return 0f; } }
        public int frequency { get { return 44100; } }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        internal override void FillBlank() { if (clip == null) clip = new AudioClip { name = name }; }
        public float volume = 1f, pitch = 1f;
        public int priority = 128;
        public int timeSamples;
        [NonSerialized] float endTime = -1;
        [NonSerialized] bool playing;
        public bool isPlaying { get { return playing && (loop || Time.unscaledTime <= endTime); } }
        public void Play() { playing = true; endTime = Time.unscaledTime + (clip == null ? 0 : clip.length); }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class AnimationClip : Object
    {
        public float length { get { return 0f; } }
    }

    // A state plays for its clip's length (a blank clip: until the next frame), unless it loops.
    [Serializable]
    public class AnimationState
    {
        internal string _name;
        internal AnimationClip _clip;
        public float speed = 1f, weight;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;
        internal float startTime, startOffset;
        public string name { get { return _name; } }
        public AnimationClip clip { get { return _clip; } }
        public float length { get { return _clip.length; } }
        public float time
        {
            get { return enabled ? startOffset + (Time.time - startTime) * speed : startOffset; }
            set { startOffset = value; startTime = Time.time; }
        }
        public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
        internal bool Playing(WrapMode animWrap)
        {
            var w = wrapMode == WrapMode.Default ? animWrap : wrapMode;
            return enabled && (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || Time.time - startTime <= length / Math.Max(Math.Abs(speed), 1e-4f));
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public WrapMode wrapMode;
        internal override void FillBlank() { if (clip == null) clip = new AnimationClip { name = name }; }
        internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        // A name with no state gets a blank clip of that name (the scene's clip stands in).
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out var s))
                    states[name] = s = new AnimationState { _name = name, _clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
        string DefaultName { get { return clip != null ? clip.name : states.Keys.FirstOrDefault(); } }
        public bool isPlaying { get { return states.Values.Any(s => s.Playing(wrapMode)); } }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out var s) && s.Playing(wrapMode); }
        public bool Play() { var n = DefaultName; return n != null && Play(n); }
        public bool Play(string animation)
        {
            foreach (var s in states.Values) s.enabled = false;
            var st = this[animation];
            st.enabled = true; st.weight = 1; st.startTime = Time.time; st.startOffset = 0;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void Blend(string animation) { var st = this[animation]; if (!st.enabled) { st.enabled = true; st.startTime = Time.time; st.startOffset = 0; } st.weight = 1; }
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
        /// <summary>
        /// Unity queues the clip behind the others; here it plays at once, just as CrossFade plays
        /// with no fade.
        /// </summary>
        public AnimationState PlayQueued(string animation, QueueMode queue) { Play(animation); return this[animation]; }
        public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.startOffset = 0; } }
        public void Stop(string name) { if (states.TryGetValue(name, out var s)) { s.enabled = false; s.startOffset = 0; } }
        public void Rewind() { foreach (var s in states.Values) s.time = 0; }
        public void Rewind(string name) { if (states.TryGetValue(name, out var s)) s.time = 0; }
        public void Sample() { }
    }

    public struct AnimatorStateInfo
    {
        internal string _name;
        internal float _normalizedTime;
        public bool IsName(string name) { return _name == name; }
        public int nameHash { get { return Animator.StringToHash(_name ?? ""); } }
        public float normalizedTime { get { return _normalizedTime; } }
    }

    // Keeps its parameters and the state last played; a state lasts one second of normalized time a loop.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal Dictionary<string, object> parameters = new Dictionary<string, object>();
        internal string state;
        internal float stateStart;
        internal static int StringToHash(string name) { int h = 0; foreach (var ch in name) h = h * 31 + ch; return h; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; stateStart = Time.time - normalizedTime; }
        /// <summary>
        /// Unity can start any state by its hash; here only the state already playing is restarted.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            if (state != null && StringToHash(state) == stateNameHash) stateStart = Time.time - normalizedTime;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _name = state, _normalizedTime = Time.time - stateStart };
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool loop = true;
        public float duration = 5f;
    }

    public class ParticleAnimator : Component
    {
        public Color[] colorAnimation = new Color[5];
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
    }

    public class AssetBundle : Object
    {
        public Object Load(string name) { return null; }
        public Object Load(string name, Type type) { return null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
