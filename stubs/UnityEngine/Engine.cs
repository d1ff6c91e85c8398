// Stand-in for the Unity engine (not Unity's code): the frame loop, time, input, coroutines, logging,
// scene loading and events. Engine, SceneManager.AddScene and Sprite.size are the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: runs frames and clears the world.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        /// <summary>
        /// One frame with these keys held: Start, FixedUpdate, one physics step, Update, coroutines,
        /// LateUpdate, then the frame's Destroys and scene load.
        /// </summary>
        public static void RunFrame(params KeyCode[] keys)
        {
            Input.Hold(keys);
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            Send("FixedUpdate");
            Physics2D.Step();
            Send("Update");
            foreach (Coroutine routine in coroutines.ToArray())
                if (routine.frame < frame && Time.time >= routine.until - 1e-4f && !routine.MoveNext()) coroutines.Remove(routine);
            Send("LateUpdate");
            foreach (Object obj in destroyQueue.ToArray()) Remove(obj);
            destroyQueue.Clear();
            SceneManagement.SceneManager.LoadPending();
            frame++;
            Time.time = frame * Time.deltaTime;
        }

        /// <summary>
        /// Destroys every object, drops a pending scene load and sets the clock, keys and log back
        /// to the start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject obj in objects) obj.destroyed = true;
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            frame = 0;
            Time.time = 0;
            Input.Hold();
            Debug.Flush();
            SceneManagement.SceneManager.pending = null;
        }

        static MonoBehaviour[] Behaviours() => objects.ToArray().SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray()).ToArray();

        static void Send(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) Call(behaviour, message);
        }

        internal static void Send(GameObject target, string message, object arg)
        {
            if (target.destroyed) return;
            foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToArray()) Call(behaviour, message, arg);
        }

        /// <summary>
        /// Calls the named method, private ones too, with arg where it takes one.
        /// </summary>
        internal static object Call(object target, string method, object arg = null)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            if (coroutine.MoveNext()) coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void Remove(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject gameObject = (GameObject)obj;
            objects.Remove(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (Transform child in gameObject.transform.children.ToArray()) Remove(child.gameObject);
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal int frame;
        internal float until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        /// <summary>
        /// Runs to the next yield and notes when the routine may go on; false when it has ended or
        /// its object is destroyed.
        /// </summary>
        internal bool MoveNext()
        {
            if (owner.destroyed || owner.gameObject.destroyed || !routine.MoveNext()) return false;
            frame = Engine.frame;
            until = Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Time is never scaled here, so real time is game time.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => Physics2D.step;
    }

    public enum KeyCode { None = 0, Space, A, D, J, S, W, LeftShift, LeftArrow, RightArrow }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        internal static void Hold(params KeyCode[] keys)
        {
            down = new HashSet<KeyCode>(keys.Where(k => !held.Contains(k)));
            held = new HashSet<KeyCode>(keys);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;

        public static float GetAxisRaw(string axisName)
        {
            if (axisName != "Horizontal") return 0;
            return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1 : 0);
        }
    }

    /// <summary>
    /// Prints on standard output; a message that repeats the one before is counted rather than
    /// printed again, as the console's Collapse does.
    /// </summary>
    public static class Debug
    {
        static string last;
        static int repeats;

        public static void Log(object message)
        {
            string text = message?.ToString() ?? "Null";
            if (text == last)
            {
                repeats++;
                return;
            }
            Flush();
            last = text;
            Console.WriteLine(text);
        }

        internal static void Flush()
        {
            if (repeats > 0) Console.WriteLine($"  (repeated {repeats} more times)");
            repeats = 0;
            last = null;
        }

        /// <summary>
        /// Nothing is drawn: there is no renderer.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default) { }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        static int active;
        internal static int? pending;

        /// <summary>
        /// The host's side: the function that builds the scene of this build index.
        /// </summary>
        public static void AddScene(int buildIndex, Action build) => builders[buildIndex] = build;

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        /// <summary>
        /// Destroys every object not passed to DontDestroyOnLoad, then builds the scene again.
        /// </summary>
        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending.Value;
            pending = null;
            foreach (GameObject obj in Engine.objects.Where(o => o.transform.parent == null && !o.persistent).ToArray()) Engine.Remove(obj);
            builders[active]();
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        UnityAction listeners;
        public void AddListener(UnityAction call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}
