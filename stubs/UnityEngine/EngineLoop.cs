// Stand-in for Unity's player loop: one frame loop on one thread. Each frame runs Start for new
// behaviours, the callbacks that other threads queued, Start for what they made, Update,
// coroutines, Invoke, tweens, and then destroys what was destroyed. The host (stubs/Player, the
// tests) calls Run.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly ConcurrentQueue<Action> _queued = new ConcurrentQueue<Action>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Invocation> _invokes = new List<Invocation>();
        private static readonly List<(Object target, float at)> _destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        private static Stopwatch _clock = Stopwatch.StartNew();
        private static double _lastFrame;

        internal static readonly List<GameObject> Roots = new List<GameObject>();

        /// <summary>Exceptions that game code threw inside the loop (Unity logs them and goes on).</summary>
        public static List<Exception> Exceptions { get; } = new List<Exception>();

        internal static float Now => (float)_clock.Elapsed.TotalSeconds;

        /// <summary>Queues a callback from any thread; it runs in the next frame, after Start.</summary>
        public static void Post(Action action) => _queued.Enqueue(action);

        /// <summary>The objects at the top of the world, in the order they came.</summary>
        public static IReadOnlyList<GameObject> RootObjects => Roots.Where(r => r.IsAlive).ToList();

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            double now = _clock.Elapsed.TotalSeconds;
            // Time here comes straight from the real clock, with no Time.timeScale scaling and no
            // maximumDeltaTime cap as in Unity. The first frame's deltaTime covers everything
            // since the clock started.
            Time.deltaTime = (float)(now - _lastFrame);
            _lastFrame = now;
            Time.time = (float)now;
            Time.frameCount++;

            // As in Unity, behaviours enabled before this frame start before the network results
            // (handed on in the Update phase); what those results made starts before Update.
            StartNew();
            while (_queued.TryDequeue(out var action)) Guard(action);
            StartNew();
            foreach (var mb in _behaviours.ToList())
            {
                if (mb._started && Runs(mb)) Send(mb, "Update");
            }
            foreach (var mb in _behaviours.ToList())
            {
                foreach (var c in mb._coroutines.ToList())
                {
                    if (c.Done) mb._coroutines.Remove(c);
                    else if (Runs(mb) || mb.gameObject.activeInHierarchy) Step(c);
                }
            }
            foreach (var inv in _invokes.ToList())
            {
                if (Time.time < inv.At) continue;
                if (!inv.Target.IsAlive) { _invokes.Remove(inv); continue; }
                if (inv.Repeat > 0) inv.At += inv.Repeat;
                else _invokes.Remove(inv);
                Send(inv.Target, inv.Method);
            }
            DG.Tweening.DOTween.Advance(Time.deltaTime);

            foreach (var d in _destroys.Where(d => d.at <= Time.time).ToList())
            {
                _destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        private static void StartNew()
        {
            foreach (var mb in _behaviours.ToList())
            {
                if (!mb._started && mb._awoken && Runs(mb))
                {
                    mb._started = true;
                    Send(mb, "Start");
                }
            }
        }

        /// <summary>Runs frames paced by Application.targetFrameRate for the given real seconds.</summary>
        public static void Run(float seconds)
        {
            var until = _clock.Elapsed.TotalSeconds + seconds;
            do
            {
                var start = _clock.Elapsed.TotalSeconds;
                Frame();
                // A targetFrameRate of zero or less paces frames at 60 a second. In Unity, -1
                // means the platform default, which on desktop renders as fast as it can.
                var frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                var left = frame - (_clock.Elapsed.TotalSeconds - start);
                if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
            } while (_clock.Elapsed.TotalSeconds < until);
        }

        /// <summary>Ends the world: every object goes (with OnDisable/OnDestroy), queues empty.</summary>
        public static void Reset()
        {
            foreach (var root in Roots.ToList()) DestroyNow(root);
            Roots.Clear();
            _behaviours.Clear();
            _invokes.Clear();
            _destroys.Clear();
            while (_queued.TryDequeue(out _)) { }
            Exceptions.Clear();
            DG.Tweening.DOTween.KillAll();
            Input.Reset();
            AssetBundle.UnloadAll();
        }

        private static bool Runs(MonoBehaviour mb) => mb.IsAlive && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject._pendingDestroy;

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        public static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static MethodInfo Method(Type type, string name)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name), out var found)) return found;
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, Type.EmptyTypes, null);
                    if (found != null) break;
                }
                _methods[(type, name)] = found;
                return found;
            }
        }

        /// <summary>Calls a Unity message (Awake, Start, Update...) when the behaviour has it.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            var method = Method(mb.GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, null);
                if (message == "Start" && result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Awaken(Component component)
        {
            if (!(component is MonoBehaviour mb) || mb._awoken) return;
            mb._awoken = true;
            _behaviours.Add(mb);
            Send(mb, "Awake");
            if (mb.enabled && mb.IsAlive && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        /// <summary>Objects below (and with) go that are active by their own flags, parents first.</summary>
        private static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
            {
                if (!child.gameObject._activeSelf) continue;
                foreach (var x in ActiveTree(child.gameObject)) yield return x;
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (var x in ActiveTree(go).ToList())
            {
                x._everActive |= x.activeInHierarchy;
                foreach (var c in x._components.ToList())
                {
                    if (!x.activeInHierarchy) break;
                    if (!(c is MonoBehaviour mb) || !mb.IsAlive) continue;
                    if (!mb._awoken) Awaken(mb);
                    else if (mb.enabled) Send(mb, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var x in ActiveTree(go).ToList())
            {
                foreach (var mb in x._components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb._awoken || !mb.IsAlive) continue;
                    mb.StopAllCoroutines();
                    if (mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj is GameObject go && delay <= 0) go._pendingDestroy = true;
            _destroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                var all = go.transform.Walk().ToList();
                foreach (var x in all)
                {
                    foreach (var mb in x._components.OfType<MonoBehaviour>().ToList())
                    {
                        if (mb._awoken) Send(mb, "OnDestroy");
                        _behaviours.Remove(mb);
                    }
                }
                if (go.transform.parent != null) go.transform.parent._children.Remove(go.transform);
                Roots.Remove(go);
                foreach (var x in all)
                {
                    x._destroyed = true;
                    foreach (var c in x._components) c._destroyed = true;
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb._awoken && mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.StopAllCoroutines();
                        Send(mb, "OnDisable");
                    }
                    if (mb._awoken) Send(mb, "OnDestroy");
                    _behaviours.Remove(mb);
                }
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else
            {
                // A Transform also lands here and is only flagged destroyed. Unity refuses to
                // destroy a Transform and logs an error instead.
                obj._destroyed = true;
            }
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour.</summary>
        public static void Quit()
        {
            foreach (var mb in _behaviours.ToList())
            {
                if (mb.IsAlive) Send(mb, "OnApplicationQuit");
            }
        }

        #region Coroutines

        /// <summary>Runs a coroutine until it waits or ends.</summary>
        internal static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                if (c.Wait != null)
                {
                    if (!c.Wait()) return;
                    c.Wait = null;
                }
                var top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.Stop();
                    return;
                }
                // Stopped inside its own step (its object deactivated): it ends there, as in Unity.
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) c.Stop();
                    continue;
                }
                var current = top.Current;
                int frame = Time.frameCount;
                switch (current)
                {
                    case WaitForSeconds ws:
                        // This stub waits on the real clock (Now), so the wait ignores time
                        // scaling. Unity counts WaitForSeconds in scaled game time, so there it
                        // follows Time.timeScale.
                        var at = Now + ws.Seconds;
                        c.Wait = () => Now >= at;
                        return;
                    case Coroutine other:
                        c.Wait = () => other.Done;
                        break;
                    case AsyncOperation op:
                        c.Wait = () => op.isDone;
                        break;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        break;
                    default:
                        // null, a number or anything else: the next frame.
                        c.Wait = () => Time.frameCount > frame;
                        return;
                }
            }
        }

        #endregion

        #region Invoke

        private class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float At;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
            => _invokes.Add(new Invocation { Target = target, Method = method, At = Time.time + time, Repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour target, string method)
            => _invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));

        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal Func<bool> Wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Root = routine;
            Stack.Push(routine);
        }

        internal bool Done { get; private set; }

        internal void Stop()
        {
            Done = true;
            Stack.Clear();
        }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }

        public override bool keepWaiting => !_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
