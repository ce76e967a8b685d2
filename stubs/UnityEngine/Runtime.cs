// Stand-in for Unity's engine (UnityEngine.dll): the player loop that Unity runs under the game's
// scripts: the scene's objects, messages found by name, coroutines, invokes, deferred destroys and
// scene loads, one frame at a time as the start (stubs/UnityPlayer) asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal interface IFrameStep
    {
        void Step(float dt);
    }

    internal static class Runtime
    {
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        static readonly List<Component> s_Steppers = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Action> s_Later = new List<Action>();
        static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
        static Thread s_MainThread = Thread.CurrentThread;

        internal static bool s_Suspended;
        internal static readonly List<GameObject> s_PendingActivation = new List<GameObject>();
        internal static bool s_QuitRequested;

        class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float repeat;
        }

        /// <summary>Forgets every object and timer: a new run of the player.</summary>
        internal static void Reset()
        {
            foreach (GameObject root in s_Roots)
            {
                List<GameObject> objs = new List<GameObject>();
                CollectTree(root, objs, false);
                foreach (GameObject o in objs)
                {
                    o.m_Components.ForEach(c => c.m_Destroyed = true);
                    o.m_Destroyed = true;
                }
            }
            s_Roots.Clear();
            s_Behaviours.Clear();
            s_Colliders.Clear();
            s_Cameras.Clear();
            s_Steppers.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            lock (s_Later)
            {
                s_Later.Clear();
            }
            s_PendingActivation.Clear();
            s_Suspended = false;
            s_QuitRequested = false;
            s_MainThread = Thread.CurrentThread;
            Time.Reset();
            Input.Reset();
            GUI.s_Drawn.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Application.s_OpenedURLs.Clear();
            AndroidJavaObject.s_StartedActivities.Clear();
            GooglePlayBilling.s_Paid = false;
        }

        internal static bool IsMainThread
        {
            get { return Thread.CurrentThread == s_MainThread; }
        }

        /// <summary>Runs an action on the main thread at the start of the next frame.</summary>
        internal static void Post(Action action)
        {
            lock (s_Later)
            {
                s_Later.Add(action);
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.m_IsAsset && !s_Roots.Contains(go))
            {
                s_Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_Roots.Remove(go);
        }

        internal static List<GameObject> Roots()
        {
            return new List<GameObject>(s_Roots);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            if (c is Collider col) s_Colliders.Add(col);
            if (c is Camera cam) s_Cameras.Add(cam);
            if (c is IFrameStep) s_Steppers.Add(c);
        }

        static void Unregister(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Remove(mb);
            if (c is Collider col) s_Colliders.Remove(col);
            if (c is Camera cam) s_Cameras.Remove(cam);
            if (c is IFrameStep) s_Steppers.Remove(c);
        }

        // ---- activation -------------------------------------------------------------------------

        static void CollectTree(GameObject go, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !go.m_ActiveSelf)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                CollectTree(child.gameObject, list, activeOnly);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (s_Suspended)
            {
                s_PendingActivation.Add(go);
                return;
            }
            List<GameObject> objs = new List<GameObject>();
            CollectTree(go, objs, true);
            foreach (GameObject o in objs)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    ActivateComponent(c);
                }
            }
        }

        internal static void ActivatePending()
        {
            List<GameObject> pending = new List<GameObject>(s_PendingActivation);
            s_PendingActivation.Clear();
            foreach (GameObject go in pending)
            {
                if (go && go.activeInHierarchy)
                {
                    Activate(go);
                }
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (s_Suspended)
            {
                if (!s_PendingActivation.Contains(c.gameObject)) s_PendingActivation.Add(c.gameObject);
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.m_Live && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_Live = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject go)
        {
            List<GameObject> objs = new List<GameObject>();
            CollectTree(go, objs, false);
            foreach (GameObject o in objs)
            {
                foreach (Component c in o.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        StopAllCoroutines(mb);
                        DisableComponent(mb);
                    }
                }
            }
        }

        internal static void DisableComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.m_Live)
            {
                mb.m_Live = false;
                Call(mb, "OnDisable");
            }
        }

        // ---- messages ---------------------------------------------------------------------------

        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + "/" + args;
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name == name && m.GetParameters().Length == args)
                        {
                            found = m;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                s_Methods[key] = found;
                return found;
            }
        }

        /// <summary>Calls a message by name if the behaviour has it; an exception is logged.</summary>
        internal static bool Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                {
                    if (value != null && FindMethod(mb.GetType(), name, 1) != null)
                    {
                        any |= Call(mb, name, value);
                    }
                    else
                    {
                        any |= Call(mb, name) || (value == null && Call(mb, name, new object[] { null }));
                    }
                }
            }
            return any;
        }

        internal static void SendToAll(string name, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Destroyed)
                {
                    Call(mb, name, args);
                }
            }
        }

        // ---- coroutines and invokes -------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (co.m_Stack.Count > 0)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = y;
                co.m_ResumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w)
                {
                    co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                }
                return;
            }
            co.m_Done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (Time.frameCount < co.m_ResumeFrame)
            {
                return false;
            }
            object w = co.m_Wait;
            if (w is WaitForSeconds) return Time.s_Time + 1e-9 >= co.m_WaitUntil;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WWW www) return www.isDone;
            if (w is Coroutine inner) return inner.m_Done;
            return true;
        }

        internal static void StopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == owner && (co == routine || co.m_Routine == routine))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner)
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, next = Time.s_Time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        // ---- destroy ----------------------------------------------------------------------------

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                Deactivate(go);
                List<GameObject> objs = new List<GameObject>();
                CollectTree(go, objs, false);
                foreach (GameObject o in objs)
                {
                    foreach (Component c in o.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.m_Awoken)
                        {
                            Call(mb, "OnDestroy");
                        }
                    }
                }
                if (go.m_Transform.m_Parent != null)
                {
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                }
                s_Roots.Remove(go);
                foreach (GameObject o in objs)
                {
                    foreach (Component c in o.m_Components)
                    {
                        Forget(c);
                    }
                    o.m_Destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                if (c is MonoBehaviour mb)
                {
                    DisableComponent(mb);
                    if (mb.m_Awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.gameObject.m_Components.Remove(c);
                Forget(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            Unregister(c);
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        // ---- the frame --------------------------------------------------------------------------

        /// <summary>Runs one frame: deliveries, physics, Start, Update, invokes, coroutines,
        /// LateUpdate, OnGUI, then the end of the frame (destroys, resolution, scene loads).</summary>
        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            Debug.Flush();
            List<Action> later;
            lock (s_Later)
            {
                later = new List<Action>(s_Later);
                s_Later.Clear();
            }
            foreach (Action a in later)
            {
                Guard(a);
            }

            // Steppers advance once per frame by the frame's delta time, not on a fixed timestep
            // as Unity's physics does.
            foreach (Component c in s_Steppers.ToArray())
            {
                if (!c.m_Destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                {
                    Guard(() => ((IFrameStep)c).Step(Time.deltaTime));
                }
            }

            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Call(mb, "Start");
                }
            }
            ForLive("Update");

            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.s_Time + 1e-9 >= e.next)
                {
                    if (e.repeat > 0)
                    {
                        e.next += e.repeat;
                    }
                    else
                    {
                        s_Invokes.Remove(e);
                    }
                    Call(e.owner, e.method);
                }
            }

            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done && !co.m_Owner.m_Destroyed && Ready(co))
                {
                    Advance(co);
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done || co.m_Owner.m_Destroyed);

            ForLive("LateUpdate");
            GUI.s_Drawn.Clear();
            // OnGUI is called once per frame here, while Unity calls it once for each GUI event,
            // at least a layout and a repaint pass each frame.
            ForLive("OnGUI");

            EndOfFrame();
        }

        static void ForLive(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, message);
                }
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void EndOfFrame()
        {
            // Queued destroys take effect only here, after LateUpdate and OnGUI, so an object
            // destroyed in Update is still live for them; Unity destroys after the current Update
            // loop and before rendering. Destroys queued with no delay during a pass run in the
            // next pass, up to ten passes.
            for (int pass = 0; pass < 10; pass++)
            {
                List<KeyValuePair<Object, double>> due = s_Destroys.FindAll(d => d.Value <= Time.s_Time + 1e-9);
                if (due.Count == 0)
                {
                    break;
                }
                s_Destroys.RemoveAll(d => d.Value <= Time.s_Time + 1e-9);
                foreach (KeyValuePair<Object, double> d in due)
                {
                    DestroyNow(d.Key);
                }
            }
            Screen.ApplyResolution();
            SceneManager.EndOfFrame();
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad (a single-mode scene load).</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in Roots())
            {
                if (!go.m_DontDestroy)
                {
                    List<GameObject> objs = new List<GameObject>();
                    CollectTree(go, objs, false);
                    foreach (GameObject kept in objs.FindAll(o => o.m_DontDestroy))
                    {
                        kept.transform.SetParent(null, true);
                    }
                    DestroyNow(go);
                }
            }
            s_Destroys.RemoveAll(d => !Object.IsAlive(d.Key));
        }

        /// <summary>Application.Quit: OnApplicationQuit to all, then every object is destroyed.</summary>
        internal static void Shutdown()
        {
            SendToAll("OnApplicationQuit");
            foreach (GameObject go in Roots())
            {
                DestroyNow(go);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_ResumeFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }
    }
}
