// Stand-in for the Unity player's frame loop: the host example and the tests step it. Each frame: time,
// input and native messages, Start, Update, coroutines, Invoke, tweens, LateUpdate, end-of-frame
// coroutines, then the deferred Destroy. Exceptions from scripts are logged, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the whole scene as static lists, so a process has one scene until Reset clears them
    /// and rewinds Time. Script methods are looked up by name through reflection and cached per
    /// type, and every call goes through Guard, so a throwing script only logs. A coroutine is a
    /// stack of nested enumerators that Advance runs until it yields something other than a nested
    /// enumerator, then records when to resume it. Destroy only queues; the flag behind Unity's
    /// null is set at the frame's end. Unlike Unity, FixedUpdate, OnEnable and OnDisable are never
    /// sent.
    /// </summary>
    public static class Player
    {
        internal struct Pending
        {
            public MonoBehaviour target; public string method; public float time;
            public Pending(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<string[]> messages = new List<string[]>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool endOfFrame;

        /// <summary>Application.persistentDataPath: the setting UNITY_PERSISTENT_DATA_PATH, else a folder in the temp dir.</summary>
        internal static string PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "unity-persistent");
        /// <summary>The project's Resources folder, found upward from the program.</summary>
        internal static string ResourcesPath = FindResources();
        public static bool QuitRequested;

        static string FindResources()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                    return Path.Combine(d.FullName, "Resources");
            return "Resources";
        }

        /// <summary>Presses a key: Input.GetKeyDown sees it during the next frame.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }

        /// <summary>A native callback (UnitySendMessage): delivered to the named object at the next frame.</summary>
        public static void Message(string objectName, string method, string arg)
        {
            lock (messages) messages.Add(new[] { objectName, method, arg });
        }

        /// <summary>Runs frames for the given game time, letting I/O threads work between frames.</summary>
        public static void Run(float seconds, float dt = 1f / 60)
        {
            for (float t = 0; t < seconds; t += dt)
            {
                Step(dt);
                System.Threading.Thread.Sleep(1);
            }
        }

        public static void Step(float dt = 1f / 60)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            Time.frameCount++;
            Input.down = new HashSet<KeyCode>(pressed);
            pressed.Clear();
            string[][] arrived;
            lock (messages) { arrived = messages.ToArray(); messages.Clear(); }
            foreach (string[] m in arrived)
            {
                GameObject go = GameObject.Find(m[0]);
                if (go != null) go.SendMessage(m[1], m[2]);
            }

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Live(mb))
                {
                    mb.started = true;
                    var routine = Invoke(mb, "Start", null) as IEnumerator;
                    if (routine != null) StartCoroutine(mb, routine);
                }
            CallAll("Update");
            RunCoroutines();
            foreach (Pending p in invokes.Where(p => p.time <= Time.time).ToArray())
            {
                invokes.Remove(p);
                if (p.target != null) Call(p.target, p.method, null);
            }
            foreach (Func<bool> tween in tweens.ToArray())
                if (!Guard(tween)) tweens.Remove(tween);
            CallAll("LateUpdate");
            endOfFrame = true;
            RunCoroutines();
            endOfFrame = false;
            FlushDestroy();
        }

        /// <summary>Destroys the whole scene at once and starts time again, for a new run in the same process.</summary>
        public static void Reset(string persistentDataPath = null)
        {
            foreach (GameObject root in roots.ToArray()) Destroy(root);
            FlushDestroy();
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); tweens.Clear();
            lock (messages) messages.Clear();
            pressed.Clear();
            Time.time = Time.timeSinceLevelLoad = 0; Time.frameCount = 0;
            QuitRequested = false;
            if (persistentDataPath != null) PersistentDataPath = persistentDataPath;
            PlayerPrefs.loadedFrom = null;
        }

        static bool Live(MonoBehaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Invoke(mb, method, null);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            behaviours.Add(mb);
            Invoke(mb, "Awake", null);
        }

        /// <summary>Wakes the scripts of an object that just became active, and of its active children.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                Awake(mb);
            foreach (Transform child in go.transform.m_Children.ToArray())
                Activate(child.gameObject);
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[key] = m;
        }

        /// <summary>Calls a script method by name; false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg)
        {
            if (Find(mb.GetType(), name) == null) return false;
            Invoke(mb, name, arg);
            return true;
        }

        static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
            object result = null;
            Guard(() => { result = m.Invoke(mb, args); return true; });
            return result;
        }

        internal static bool Guard(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return false;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                IEnumerator e = c.stack.Peek();
                if (!Guard(e.MoveNext))
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var sub = e.Current as IEnumerator;
                if (sub != null && !(e.Current is CustomYieldInstruction)) { c.stack.Push(sub); continue; }
                c.wait = e.Current;
                c.frame = Time.frameCount + (c.wait is WaitForEndOfFrame && !endOfFrame ? 0 : 1);
                var w = c.wait as WaitForSeconds;
                c.until = w != null ? Time.time + w.seconds : 0;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= c.frame;
            if (endOfFrame) return false;
            var other = c.wait as Coroutine;
            var custom = c.wait as CustomYieldInstruction;
            var op = c.wait as AsyncOperation;
            if (other != null) return other.done;
            if (custom != null) return !custom.keepWaiting;
            if (op != null) return op.isDone;
            if (c.wait is WaitForSeconds) return Time.time >= c.until;
            return Time.frameCount >= c.frame;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); c.done = true; continue; }
                if (!Ready(c)) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void FlushDestroy()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                var go = obj as GameObject ?? (obj is Transform ? ((Transform)obj).gameObject : null);
                if (go != null)
                {
                    Transform t = go.transform;
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                    t.m_Parent = null;
                    roots.Remove(go);
                    DestroyTree(go);
                }
                else
                {
                    var c = (Component)obj;
                    if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Invoke((MonoBehaviour)c, "OnDestroy", null);
                    c.gameObject.components.Remove(c);
                    Gone(c);
                }
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(m => m.awoken).ToArray())
                Invoke(mb, "OnDestroy", null);
            foreach (Transform child in go.transform.m_Children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components) Gone(c);
            go.destroyed = true;
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            var mb = c as MonoBehaviour;
            if (mb != null) { behaviours.Remove(mb); coroutines.RemoveAll(x => x.owner == mb); }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Only internal code sets isDone; this stub has none of the progress, completion event or
        /// allowSceneActivation of Unity's class.
        /// </summary>
        public bool isDone { get; internal set; }
    }
}
