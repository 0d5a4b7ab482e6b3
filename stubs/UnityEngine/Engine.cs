// Stand-in for the Unity player loop: object registry, messages by reflection (Awake, Start,
// Update, FixedUpdate, OnGUI, ...), coroutines, Invoke, deferred Destroy and scene loading.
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
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedTime;
        public static int FrameCount { get; private set; }

        class Routine { public MonoBehaviour owner; public Stack<IEnumerator> stack = new Stack<IEnumerator>(); public object wait; public float until; public Coroutine handle = new Coroutine(); }
        class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        /// <summary>Clears every object and queue: a new player.</summary>
        public static void Reset()
        {
            roots.Clear(); behaviours.Clear(); destroyQueue.Clear(); routines.Clear(); invokes.Clear(); nextFrame.Clear();
            fixedTime = 0; Time.time = 0; FrameCount = 0;
            GUI.Reset(); Application.isQuitting = false; SceneManager.Reset();
        }

        /// <summary>A new prefab asset: outside the scene, never awoken, kept across scenes.</summary>
        public static GameObject NewAsset(string name)
        {
            var go = new GameObject(name) { asset = true };
            roots.Remove(go);
            return go;
        }

        internal static void Register(GameObject go) { if (!go.asset && !roots.Contains(go)) roots.Add(go); }
        internal static void Unregister(GameObject go) => roots.Remove(go);
        internal static bool IsRoot(GameObject go) => roots.Contains(go);
        public static IEnumerable<GameObject> Roots => roots.Where(r => r).ToList();
        public static IEnumerable<GameObject> AllObjects()
        {
            var all = new List<GameObject>();
            void Walk(GameObject g) { all.Add(g); foreach (Transform c in g.transform.children.ToList()) Walk(c.gameObject); }
            foreach (GameObject r in roots.ToList()) if (r) Walk(r);
            return all;
        }

        /// <summary>Runs an action at the start of the next frame, as the online SDKs deliver callbacks.</summary>
        public static void Post(Action action) => nextFrame.Add(action);

        internal static MethodInfo Method(Type type, string name, int args = 0)
        {
            if (methods.TryGetValue((type, name + args), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name + args)] = m;
        }

        static void Call(Component c, string name, object[] args = null)
        {
            MethodInfo m = Method(c.GetType(), name, args?.Length ?? 0);
            if (m == null) return;
            object r;
            try { r = m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
            if (r is IEnumerator e2 && c is MonoBehaviour mb) StartCoroutine(mb, e2);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb && !mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Call(mb, "Awake");
            }
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) if (!c.destroyed) Awake(c);
            foreach (Transform t in go.transform.children.ToList()) AwakeTree(t.gameObject);
        }

        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>Sends a message to the components of one object that have that method.</summary>
        public static void Send(GameObject go, string method, params object[] args)
        {
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour mb && Live(mb)) Call(mb, method, args);
        }

        /// <summary>Sends a message to every active behaviour (Photon callbacks, OnApplicationQuit).</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b)) Call(b, method, args);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            while (r.stack.Count > 0 && !r.handle.done)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); r.handle.done = true; return; }
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
                return;
            }
            r.handle.done = true;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case WaitForSeconds _: return Time.time >= r.until;
                case Coroutine c: return c.done;
                case WWW w: return w.isDone;
                default: return true;
            }
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float repeat) =>
            invokes.Add(new Invocation { owner = m, method = method, due = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour m, string method) => invokes.RemoveAll(i => i.owner == m && (method == null || i.method == method));

        /// <summary>One frame of the player loop, dt seconds long.</summary>
        public static void Frame(float dt)
        {
            FrameCount++;
            // Time.timeScale is never applied here, so deltaTime and time both advance by the full
            // dt, unlike Unity, which scales both by it.
            Time.deltaTime = dt;
            Time.time += dt;
            List<Action> posted = nextFrame;
            nextFrame = new List<Action>();
            foreach (Action a in posted)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            StartPending();
            // Every missed fixed step is run, with no cap, unlike Unity, which limits the catch-up
            // in one frame by Time.maximumDeltaTime.
            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "FixedUpdate");
            }
            foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "Update");

            foreach (Invocation i in invokes.ToList())
            {
                if (!invokes.Contains(i) || i.due > Time.time) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.repeat >= 0) i.due += Math.Max(i.repeat, 0.001f); else invokes.Remove(i);
                if (i.owner.gameObject.activeInHierarchy || i.repeat < 0) Call(i.owner, i.method);
            }

            foreach (Routine r in routines.ToList())
            {
                if (r.handle.done) continue;
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) { r.handle.done = true; continue; }
                if (Ready(r)) Advance(r);
            }
            routines.RemoveAll(r => r.handle.done);

            GUI.BeginFrame();
            foreach (MonoBehaviour b in behaviours.ToList()) if (Live(b) && b.started) Call(b, "OnGUI");
            GUI.EndFrame();

            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            SceneManager.LoadPending();
        }

        static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> pending = behaviours.Where(b => !b.started && Live(b)).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour b in pending)
                    if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            }
        }

        internal static void DestroyLater(Object o) { if (o && !destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                foreach (Transform t in go.transform.children.ToList()) DestroyNow(t.gameObject);
                foreach (Component c in go.components.ToList()) { if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy"); c.destroyed = true; }
                go.destroyed = true;
                go.transform.parentT?.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad (a scene change).</summary>
        internal static void ClearScene()
        {
            foreach (GameObject r in roots.ToList()) if (!r.keep) DestroyNow(r);
            invokes.RemoveAll(i => !i.owner);
        }
    }
}
