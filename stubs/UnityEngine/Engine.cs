// Stand-in for the Unity engine's player loop: lifecycle messages by name, frames of one fixed
// 0.02 s step, coroutines, delayed destruction, scene swaps and serialized defaults. The host
// (example/ or a test) calls Engine.Frame to run a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        internal static double time;
        internal static int frameCount;
        internal static bool building, inFrame;
        internal static string pendingScene;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Every object of the scene, active or not, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToList(); } }

        /// <summary>Destroys everything, kept objects too, and restarts the clock (for a new run).</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToList())
                DestroyNow(o);
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            time = 0;
            frameCount = 0;
            pendingScene = null;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            GUI.boxes.Clear();
            Input.held.Clear();
        }

        /// <summary>Runs one frame; input, if given, is handled where Unity's event system does, before Update.</summary>
        public static void Frame(Action input = null)
        {
            inFrame = true;
            frameCount++;
            // Each frame advances the clock by exactly 0.02 s times timeScale. Unity's deltaTime
            // is the measured frame time, and its fixed step is a separate setting.
            Time.deltaTime = 0.02f * Time.timeScale;
            time += Time.deltaTime;
            try
            {
                List<MonoBehaviour> live = Live();
                foreach (MonoBehaviour b in live)
                    if (Runs(b) && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start", null);
                    }
                // FixedUpdate runs exactly once per frame here and is skipped only when the time
                // scale is zero. Unity runs it zero or more times per frame to keep pace with its
                // fixed clock.
                if (Time.timeScale != 0)
                    Phase(live, "FixedUpdate");
                if (input != null)
                    input();
                Phase(live, "Update");
                foreach (Coroutine c in coroutines.ToList())
                    if (!c.done && c.Ready())
                        c.Step();
                coroutines.RemoveAll(c => c.done);
                Phase(live, "LateUpdate");
                GUI.boxes.Clear();
                Phase(live, "OnGUI");
            }
            finally
            {
                inFrame = false;
            }
            foreach (KeyValuePair<Object, double> d in destroyQueue.Where(d => d.Value <= time + 1e-6).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            if (pendingScene != null)
                LoadNow();
        }

        static List<MonoBehaviour> Live()
        {
            return objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void Phase(List<MonoBehaviour> live, string message)
        {
            foreach (MonoBehaviour b in live)
                if (Runs(b) && b.started)
                    Call(b, message, null);
        }

        /// <summary>Calls a script's method by name, as Unity's messages do; a throw is logged, not raised.</summary>
        internal static object Call(Behaviour b, string name, object value)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + b.GetType().Name + "." + name + ")");
                return null;
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods[key] = m;
            }
            return m;
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject o in Tree(child.gameObject))
                    yield return o;
        }

        /// <summary>Awake, then OnEnable, for the object's scripts not yet awake; reactivated ones get OnEnable again.</summary>
        internal static void Awaken(GameObject o, bool reactivated = false)
        {
            if (building)
                return;
            foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
            {
                if (!o.activeInHierarchy)
                    return;
                bool first = !b.awoken;
                b.awoken = true;
                if (first)
                    Call(b, "Awake", null);
                if ((first || reactivated) && b.enabled && o.activeInHierarchy)
                    Call(b, "OnEnable", null);
            }
        }

        internal static void Deactivate(GameObject o)
        {
            foreach (Behaviour b in o.components.OfType<Behaviour>().ToList())
                Disable(b);
        }

        static void Disable(Behaviour b)
        {
            coroutines.RemoveAll(c => c.owner == b);
            if (b.awoken && b.enabled)
                Call(b, "OnDisable", null);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = Tree(go).ToList();
                foreach (GameObject o in tree.Where(o => o.activeInHierarchy).ToList())
                    Deactivate(o);
                foreach (GameObject o in tree)
                {
                    o.destroyed = true;
                    foreach (Component c in o.components)
                        c.destroyed = true;
                    objects.Remove(o);
                }
                if (go.transform.parent != null)
                    go.transform.parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && c.gameObject.activeInHierarchy)
                    Disable(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        internal static void LoadNow()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                DestroyNow(o);
            coroutines.RemoveAll(c => c.owner.destroyed);
            SceneManager.active = new Scene(name);
            // Objects made by the loaded handlers get Awake and OnEnable only after every handler
            // has returned. In Unity, a loaded scene's objects wake before sceneLoaded is raised.
            building = true;
            try
            {
                SceneManager.Loaded(SceneManager.active);
            }
            finally
            {
                building = false;
            }
            foreach (GameObject o in objects.ToList())
                if (o.activeInHierarchy)
                    Awaken(o);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            c.Step();
            return c;
        }

        static bool Serialized(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
                && t != typeof(string) && !t.IsArray && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>Gives null serialized fields (serializable classes, lists, arrays) a new instance, as the Inspector does.</summary>
        internal static void FillDefaults(object o, int depth)
        {
            if (depth > 8)
                return;
            foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                    continue;
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || Serialized(t))
                        v = Activator.CreateInstance(t);
                    if (v != null)
                        f.SetValue(o, v);
                }
                if (v != null && Serialized(t))
                    FillDefaults(v, depth + 1);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool done;
        object wait;
        double resumeAt;
        int frame;

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (coroutine of " + owner.GetType().Name + ")");
                return;
            }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForSeconds w)
                resumeAt = Engine.time + w.seconds;
        }

        internal bool Ready()
        {
            if (wait is WaitForSeconds)
                return Engine.time >= resumeAt - 1e-6;
            if (wait is Coroutine c)
                return c.done;
            if (wait is CustomYieldInstruction y)
                return !y.keepWaiting;
            // Any other yielded value waits one frame. A yielded plain IEnumerator is not run as a
            // nested routine here, unlike Unity, which runs it as a nested coroutine.
            return Engine.frameCount > frame;
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public static class Time
    {
        public static float deltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get { return (float)Engine.time; } }
    }
}
