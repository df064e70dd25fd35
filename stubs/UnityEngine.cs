// Stand-in for the Unity engine (UnityEngine): objects, components, the lifecycle (Awake, OnEnable, Start, Update,
// OnDisable, OnDestroy), coroutines and PlayerPrefs. It renders nothing; the host (example/ or a test) drives the
// frame loop through EngineHost and loads the scenes that SceneManager asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static readonly List<string> Logs = new List<string>();
        public static string PendingScene;
        public static bool QuitRequested;
        public static float time;
        public static int frame;

        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

        public static void Frame(float deltaTime)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.NextFrame();
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in live.Where(b => b.Running && !b.started))
            {
                b.started = true;
                var r = Call(b, "Start");
                if (r is IEnumerator e) b.StartCoroutine(e);
            }
            // Only Update is called each frame, after the pending Start calls; Unity also runs
            // FixedUpdate and LateUpdate, which no behaviour receives here.
            foreach (var b in live.Where(b => b.Running)) Call(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (!coroutines.Contains(c) || c.startFrame == frame || time < c.resumeAt) continue;
                c.Step();
            }
        }

        public static void UnloadScene()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null && !o.persistent).ToList()) Object.Destroy(o);
        }

        public static void Reset()
        {
            foreach (var o in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(o);
            coroutines.Clear();
            Logs.Clear();
            PendingScene = null;
            QuitRequested = false;
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Call(object target, string name)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
            {
                for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            return m == null ? null : Invoke(() => m.Invoke(target, null));
        }

        public static object Invoke(Func<object> action)
        {
            try { return action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
                return null;
            }
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destruction happens at once, with OnDisable and OnDestroy run inside this call; Unity
        /// waits until after the current Update loop to destroy the object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) g.DestroyNow();
            else if (obj is Component c && !c.destroyed)
            {
                if (c is Behaviour b && b.Running) b.Disabled();
                if (c is MonoBehaviour m && m.awoken) EngineHost.Call(m, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var t = target is GameObject g ? g.transform : ((Component)target).transform;
            if (t.parent == null) t.gameObject.persistent = true;
            else Debug.Log("DontDestroyOnLoad only works for root GameObjects");
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare name; Unity's version adds the type in parentheses after it.
        /// </summary>
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        bool active = true;
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // A new object gets a RectTransform here, where Unity gives it a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            EngineHost.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public GameObject gameObject { get { return this; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was == activeInHierarchy) return;
            if (value) Activate(); else Deactivate();
        }

        void Activate()
        {
            foreach (var c in components.ToList())
                if (c is MonoBehaviour b) b.Awaken();
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active) child.gameObject.Activate();
        }

        void Deactivate()
        {
            foreach (var c in components.ToList())
                if (c is Behaviour b && b.enabled) b.Disabled();
            EngineHost.coroutines.RemoveAll(c => c.owner.gameObject == this);
            foreach (var child in transform.children.ToList())
                if (child.gameObject.active) child.gameObject.Deactivate();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            if (activeInHierarchy) Deactivate();
            foreach (var c in components.OfType<MonoBehaviour>().Where(m => m.awoken).ToList()) EngineHost.Call(c, "OnDestroy");
            destroyed = true;
            foreach (var c in components) c.destroyed = true;
            EngineHost.objects.Remove(this);
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b) b.Awaken();
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool Running { get { return isEnabled && !destroyed && gameObject.activeInHierarchy && (!(this is MonoBehaviour m) || m.awoken); } }

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                bool was = Running;
                isEnabled = value;
                if (was && !Running) Disabled();
                else if (!was && Running) Enabled();
            }
        }

        internal virtual void Enabled() { }
        internal virtual void Disabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Awaken()
        {
            if (!awoken)
            {
                awoken = true;
                EngineHost.Call(this, "Awake");
            }
            if (enabled && gameObject.activeInHierarchy) Enabled();
        }

        internal override void Enabled() { EngineHost.Call(this, "OnEnable"); }
        internal override void Disabled() { EngineHost.Call(this, "OnDisable"); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, startFrame = EngineHost.frame };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            EngineHost.coroutines.RemoveAll(c => c.owner == this);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int startFrame;
        internal float resumeAt;
        internal bool done;

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more = false;
                EngineHost.Invoke(() => more = top.MoveNext());
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                // A yielded WWW blocks the whole frame until the response arrives, whereas Unity
                // keeps running frames and resumes the coroutine once the download is done.
                if (current is WaitForSeconds w) resumeAt = EngineHost.time + w.seconds;
                else if (current is WWW www) www.Wait();
                else if (current is Coroutine other && !other.done)
                {
                    stack.Push(WaitFor(other));
                    continue;
                }
                startFrame = EngineHost.frame;
                return;
            }
            done = true;
            EngineHost.coroutines.Remove(this);
        }

        static IEnumerator WaitFor(Coroutine other)
        {
            while (!other.done && EngineHost.coroutines.Contains(other)) yield return null;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>
        /// Only the parent and child lists change: positions are not adjusted to keep the world
        /// placement, and no OnEnable or OnDisable runs when the new parent's active state differs,
        /// though Unity does both by default.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator /(Vector3 v, float d) { return new Vector3(v.x / d, v.y / d, v.z / d); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Input
    {
        static bool held, wasHeld;
        public static bool mousePressed;

        internal static void NextFrame()
        {
            wasHeld = held;
            held = mousePressed;
        }

        /// <summary>
        /// Only button 0 is tracked, from mousePressed as sampled at the start of each frame; other
        /// buttons always read false, while Unity reports the left, right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Logs.Add(message == null ? "Null" : message.ToString()); }
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
    public enum SystemLanguage { ChineseSimplified, English, Vietnamese }

    public static class Application
    {
        /// <summary>
        /// Fixed answers, whatever machine runs the code; Unity reports the real player platform
        /// and the device's language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }

        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// Only logs the URL; Unity hands it to the system browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Does nothing; Unity starts playing the source's clip.
        /// </summary>
        public void Play() { }
    }

    public class Animator : Behaviour
    {
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Only TextAsset requests resolve, from a Resources folder beside the program, taking
            // the first file whose name matches with any extension; other types give null, whereas
            // Unity loads any asset type from its Resources folders.
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    var file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                    store = !string.IsNullOrEmpty(file) && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                }
                return store;
            }
        }

        public static void Save()
        {
            var file = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
            if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        /// <summary>
        /// Every setter rewrites the whole store to the file at once; Unity keeps changes in memory
        /// until Save is called or the application quits normally.
        /// </summary>
        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; Save(); }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}
