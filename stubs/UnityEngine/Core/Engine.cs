// Stand-in for Unity's player loop: Tick() runs one frame (Start, Update, coroutines, Invoke, LateUpdate,
// end of frame, destroys) over the live objects; called by the host and by tests. Time is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private sealed class Timer { public MonoBehaviour Owner; public string Method; public Action Action; public float At; public float Repeat; }

        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Timer> _timers = new List<Timer>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<Action> _nextFrame = new List<Action>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static int _nextScene = 1;

        public static int CurrentSceneHandle { get; internal set; } = 1;

        /// <summary>Seconds a simulated frame lasts.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;

        /// <summary>Runs frames until the given simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            var end = Time.time + seconds;
            do Tick(); while (Time.time < end);
        }

        /// <summary>Destroys every object and forgets all pending work; time starts again at zero.</summary>
        public static void Reset()
        {
            foreach (var root in _roots.ToList()) DestroyNow(root);
            _roots.Clear(); _coroutines.Clear(); _timers.Clear(); _destroyQueue.Clear(); _nextFrame.Clear();
            Time.Reset();
            CurrentSceneHandle = _nextScene++;
        }

        internal static int NewScene() { CurrentSceneHandle = ++_nextScene; return CurrentSceneHandle; }

        /// <summary>True while a frame runs.</summary>
        public static bool Ticking { get; private set; }

        public static void Tick()
        {
            Ticking = true;
            try { Frame(); } finally { Ticking = false; }
        }

        private static void Frame()
        {
            // A frame in this stub runs no FixedUpdate, physics or rendering step, all of which
            // Unity's player loop does.
            Time.Advance(FrameTime);
            var pending = _nextFrame.ToList();
            _nextFrame.Clear();
            foreach (var a in pending) Guard(a);
            foreach (var b in Behaviours().Where(b => !b.started && b.awakened && b.isActiveAndEnabled).ToList())
            {
                if (b.destroyed || b.started || !b.isActiveAndEnabled) continue;
                b.started = true;
                CallMessage(b, "Start", null);
            }
            foreach (var b in Behaviours().Where(b => b.started && b.isActiveAndEnabled).ToList())
                if (!b.destroyed && b.isActiveAndEnabled) CallMessage(b, "Update", null);
            ResumeCoroutines(false);
            foreach (var t in _timers.Where(t => t.At <= Time.time + 1e-5f).ToList())
            {
                if (t.Repeat > 0f) t.At += t.Repeat; else _timers.Remove(t);
                if (t.Action != null) Guard(t.Action);
                else if (t.Owner == null) _timers.Remove(t);
                else CallMessage(t.Owner, t.Method, null);
            }
            foreach (var b in Behaviours().Where(b => b.started && b.isActiveAndEnabled).ToList())
                if (!b.destroyed && b.isActiveAndEnabled) CallMessage(b, "LateUpdate", null);
            ResumeCoroutines(true);
            var doomed = _destroyQueue.ToList();
            _destroyQueue.Clear();
            foreach (var o in doomed) DestroyNow(o);
        }

        public static void NextFrame(Action action) { _nextFrame.Add(action); }
        public static void After(float seconds, Action action) { _timers.Add(new Timer { Action = action, At = Time.time + seconds }); }

        private static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        // ----- objects -----
        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { _roots.Remove(go); }
        internal static bool IsRoot(GameObject go) { return _roots.Contains(go); }

        /// <summary>The live root objects of a scene (all scenes and DontDestroyOnLoad when handle is 0).</summary>
        public static GameObject[] RootObjects(int sceneHandle = 0)
        {
            return _roots.Where(g => !g.destroyed && (sceneHandle == 0 || g.sceneHandle == sceneHandle)).ToArray();
        }

        public static IEnumerable<GameObject> LiveObjects()
        {
            foreach (var root in _roots.ToList())
                foreach (var go in Tree(root)) yield return go;
        }
        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                foreach (var g in Tree(child.gameObject)) yield return g;
        }
        private static IEnumerable<Behaviour> Behaviours()
        {
            return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.ComponentList.OfType<Behaviour>());
        }

        internal static void Activate(GameObject go)
        {
            foreach (var g in Tree(go).ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.ComponentList.ToList()) if (g.activeInHierarchy && !c.destroyed) Wake(c);
            }
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Tree(go).ToList())
                foreach (var b in g.ComponentList.OfType<Behaviour>().ToList()) Disable(b);
        }
        internal static void Wake(Component c)
        {
            var b = c as Behaviour;
            if (b == null) return;
            if (!b.awakened) { b.awakened = true; CallMessage(b, "Awake", null); }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b) { b.enabledCalled = true; CallMessage(b, "OnEnable", null); }
        internal static void Disable(Behaviour b)
        {
            if (b is MonoBehaviour m && !b.gameObject.activeInHierarchy) StopAllCoroutines(m);
            if (!b.enabledCalled) return;
            b.enabledCalled = false;
            CallMessage(b, "OnDisable", null);
        }

        internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                var tree = Tree(go).ToList();
                foreach (var g in tree)
                    foreach (var b in g.ComponentList.OfType<Behaviour>().ToList()) Disable(b);
                foreach (var g in tree)
                    foreach (var c in g.ComponentList.ToList()) DestroyComponent(c);
                if (go.transform.parent != null) go.transform.SetParent(null, false);
                _roots.Remove(go);
                foreach (var g in tree) g.OnEngineDestroy();
            }
            else if (o is Component c)
            {
                // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
                // refuses and logs an error instead.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is Behaviour b) Disable(b);
                DestroyComponent(c);
                c.gameObject.ComponentList.Remove(c);
            }
            else o.OnEngineDestroy();
        }
        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b && b.awakened) CallMessage(b, "OnDestroy", null);
            if (c is MonoBehaviour m) { StopAllCoroutines(m); CancelInvoke(m, null); }
            c.OnEngineDestroy();
        }

        // ----- messages -----
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = type.FullName + ":" + name + ":" + args;
            if (_methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
            return _methods[key] = found;
        }

        /// <summary>Calls a message method by name as Unity does; an exception is logged and the frame goes on.</summary>
        public static bool CallMessage(Component target, string name, object value)
        {
            var m = (value != null ? FindMethod(target.GetType(), name, 1) : null) ?? FindMethod(target.GetType(), name, 0);
            if (m == null && value == null) m = FindMethod(target.GetType(), name, 1);
            if (m == null) return false;
            var args = m.GetParameters().Length == 0 ? new object[0] : new[] { value };
            try
            {
                var result = m.Invoke(m.IsStatic ? null : target, args);
                // Any message that returns an IEnumerator is run as a coroutine here, Update and
                // LateUpdate included. Unity accepts that only for some messages such as Start and
                // reports an error for Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // ----- coroutines -----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy && owner.gameObject.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            Step(c);
            if (!c.done) _coroutines.Add(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.waitingOn = null;
            c.resumeAt = Time.frameCount;
            while (true)
            {
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is CustomYieldInstruction) { c.waitingOn = y; return; }
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.waitingOn = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            switch (c.waitingOn)
            {
                case null: return c.resumeAt < Time.frameCount;
                case WaitForSeconds _: return Time.time + 1e-5f >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction custom: return !custom.keepWaiting;
                default: return c.resumeAt < Time.frameCount;
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in _coroutines.ToList())
            {
                if (c.done || c.owner.destroyed) { c.done = true; _coroutines.Remove(c); continue; }
                if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && !Ready(c)) continue;
                Step(c);
                if (c.done) _coroutines.Remove(c);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine) { if (routine != null) { routine.done = true; _coroutines.Remove(routine); } }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in _coroutines.Where(c => c.owner == owner && c.root == routine).ToList()) StopCoroutine(owner, c);
        }
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            foreach (var c in _coroutines.Where(c => c.owner == owner && c.methodName == name).ToList()) StopCoroutine(owner, c);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var c in _coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) StopCoroutine(owner, c);
        }

        // ----- Invoke -----
        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            _timers.Add(new Timer { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (method == null || t.Method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return _timers.Any(t => ReferenceEquals(t.Owner, owner) && (method == null || t.Method == method));
        }
    }
}
