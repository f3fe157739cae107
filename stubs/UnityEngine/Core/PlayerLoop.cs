// Stand-in for Unity's player loop: messages by name (public or not), frame phases, coroutines and the destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        static readonly List<Component> live = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedAccumulator;
        internal static volatile bool quitRequested;
        internal static Action afterFrame;

        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            StartPending();
            fixedAccumulator += Time.deltaTime;
            for (int i = 0; fixedAccumulator >= Time.fixedDeltaTime && i < 10; i++)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Resume(Coroutine.Phase.Fixed);
            }
            Broadcast("Update");
            Resume(Coroutine.Phase.Update);
            Broadcast("LateUpdate");
            Camera.RenderAll();
            // OnGUI is called once per frame here, while Unity calls it several times a frame,
            // once for each GUI event such as layout, repaint and input.
            Broadcast("OnGUI");
            GUI.EndFrame();
            Resume(Coroutine.Phase.EndOfFrame);
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.at <= Time.time && destroyQueue.Remove(d))
                {
                    Object.DestroyImmediate(d.obj);
                }
            }
            Action after = afterFrame;
            afterFrame = null;
            after?.Invoke();
            Input.EndFrame();
        }

        public static int Run(float frameSeconds)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!quitRequested)
            {
                double now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                double wait = frameSeconds - (clock.Elapsed.TotalSeconds - now);
                if (wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                }
            }
            SendToAll("OnApplicationQuit", null);
            return 0;
        }

        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.DestroyImmediate(go);
                }
            }
            coroutines.Clear();
            destroyQueue.Clear();
            afterFrame = null;
            fixedAccumulator = 0f;
            quitRequested = false;
            Time.Reset();
            Input.Reset();
        }

        public static void SendFocus(bool focus) { SendToAll("OnApplicationFocus", focus); }
        public static void SendPause(bool pause) { SendToAll("OnApplicationPause", pause); }

        static void SendToAll(string message, object arg)
        {
            foreach (Component c in live.ToArray())
            {
                if (c.awoken && !c.destroyed && c.go.activeInHierarchy)
                {
                    Call(c, message, arg);
                }
            }
        }

        static bool Enabled(Component c) { return !(c is Behaviour b) || b.enabledRaw; }

        static void Broadcast(string message)
        {
            foreach (Component c in live.ToArray())
            {
                if (c is Behaviour b && b.started && b.enabledRaw && !c.destroyed && c.go.activeInHierarchy)
                {
                    Call(c, message);
                }
            }
        }

        static void StartPending()
        {
            foreach (Component c in live.ToArray())
            {
                if (c is Behaviour b && !b.started && b.awoken && b.enabledRaw && !c.destroyed && c.go.activeInHierarchy)
                {
                    b.started = true;
                    if (Invoke(b, "Start", null) is IEnumerator e && b is MonoBehaviour mb)
                    {
                        StartCoroutine(mb, e);
                    }
                }
            }
        }

        internal static void Register(Component c) { live.Add(c); }
        internal static void Unregister(Component c)
        {
            live.Remove(c);
            StopCoroutines(co => co.owner == c);
        }

        internal static void Awaken(Component c)
        {
            // Awaken calls Awake without checking activeInHierarchy, while Unity waits to call
            // Awake until the GameObject is first active.
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            if (Enabled(c) && !c.destroyed && c.go.activeInHierarchy)
            {
                Call(c, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in go.Tree(false))
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Transform) && !c.destroyed)
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (GameObject g in go.Tree(false))
            {
                foreach (Component c in g.components.ToArray())
                {
                    Disable(c);
                    StopCoroutines(co => co.owner == c);
                }
            }
        }

        internal static void Disable(Component c)
        {
            if (c.awoken && Enabled(c) && !(c is Transform))
            {
                Call(c, "OnDisable");
            }
        }

        internal static void Destroyed(Component c)
        {
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
        }

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add((obj, Time.time + delay)); }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name, args), out MethodInfo found))
                {
                    for (Type t = type; t != null && found == null; t = t.BaseType)
                    {
                        var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(m => m.Name == name && m.GetParameters().Length <= Math.Max(args, 1) && !m.ContainsGenericParameters)
                            .OrderBy(m => m.GetParameters().Length == args ? 0 : 1);
                        found = candidates.FirstOrDefault();
                    }
                    methods[(type, name, args)] = found;
                }
                return found;
            }
        }

        internal static bool Call(object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null ? 1 : 0);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, arg);
            return true;
        }

        internal static object Invoke(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null ? 1 : 0);
            return m == null ? null : Invoke(target, m, arg);
        }

        static object Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (match(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        static void Resume(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.phase == phase && co.Ready())
                {
                    Advance(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    moved = false;
                    co.stack.Clear();
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    if (co.stack.Count > 0)
                    {
                        co.stack.Pop();
                    }
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(current);
                return;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Phase phase;
        object wait;
        int frame;

        internal void Wait(object w)
        {
            wait = w;
            frame = Time.frameCount;
            phase = w is WaitForEndOfFrame ? Phase.EndOfFrame : w is WaitForFixedUpdate ? Phase.Fixed : Phase.Update;
        }

        internal bool Ready()
        {
            if (phase == Phase.Update && frame == Time.frameCount)
            {
                return false;
            }
            switch (wait)
            {
                case Coroutine c:
                    return c.done;
                case CustomYieldInstruction cy:
                    return !cy.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool finished;
        internal float progressRaw;
        public virtual bool isDone { get { return finished; } }
        public virtual float progress { get { return isDone ? 1f : progressRaw; } }
        /// <summary>
        /// This is a plain event, so a handler added after Finish is never called, while Unity
        /// calls a handler added after completion at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            finished = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// During FixedUpdate, time and deltaTime keep the frame's values here, while Unity returns
        /// fixedTime and fixedDeltaTime inside FixedUpdate.
        /// </summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This counts from when this class's Stopwatch was created, not from application start as
        /// in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // deltaTime is the raw step times timeScale with no upper bound, while Unity caps it
            // at Time.maximumDeltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
