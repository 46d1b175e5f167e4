// Stand-in for the Unity engine: the player loop (script messages, coroutines, deferred destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static bool s_InEndOfFrame;
        internal static bool s_Stopped;

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void Register(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null) s_Behaviours.Add(mb);
        }

        internal static List<GameObject> AllObjects() { return s_Objects; }

        // ---- reflection on script messages ----

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            Dictionary<string, MethodInfo> byName;
            string key = paramCount == 0 ? name : name + "/" + paramCount;
            lock (s_Methods)
            {
                if (!s_Methods.TryGetValue(type, out byName)) s_Methods[type] = byName = new Dictionary<string, MethodInfo>();
                MethodInfo cached;
                if (byName.TryGetValue(key, out cached)) return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract && m.GetParameters().Length == paramCount) { found = m; break; }
                if (found != null) break;
            }
            lock (s_Methods) byName[key] = found;
            return found;
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            return m == null ? null : Invoke(m, mb, null);
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool found = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                Type t = mb.GetType();
                MethodInfo m = value != null
                    ? (FindMethod(t, methodName, 1) ?? FindMethod(t, methodName, 0))
                    : (FindMethod(t, methodName, 0) ?? FindMethod(t, methodName, 1));
                if (m == null) continue;
                found = true;
                object[] args = null;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    object arg = value;
                    if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                    if (arg != null && !pt.IsInstanceOfType(arg))
                    {
                        Debug.LogError("SendMessage " + methodName + ": argument of type " + arg.GetType() + " does not fit " + pt);
                        continue;
                    }
                    args = new[] { arg };
                }
                IEnumerator routine = Invoke(m, mb, args) as IEnumerator;
                if (routine != null) StartCoroutine(mb, routine, methodName);
            }
            return found;
        }

        // ---- active state: Awake, OnEnable, OnDisable ----

        internal static void Reconcile(GameObject go)
        {
            if (go == null || go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b != null) UpdateState(b);
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                Reconcile(child.m_GameObject);
        }

        internal static void UpdateState(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null) return;
            GameObject go = b.m_GameObject;
            MonoBehaviour mb = b as MonoBehaviour;
            if (go.activeInHierarchy)
            {
                if (!b.m_Awoken)
                {
                    b.m_Awoken = true;
                    if (mb != null) Call(mb, "Awake");
                    if (b.m_Destroyed) return;
                }
                bool on = b.enabled && go.activeInHierarchy;
                if (on && !b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = true;
                    if (mb != null) Call(mb, "OnEnable");
                }
                else if (!on && b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    if (mb != null) Call(mb, "OnDisable");
                }
            }
            else
            {
                if (b.m_OnEnableCalled)
                {
                    b.m_OnEnableCalled = false;
                    if (mb != null) Call(mb, "OnDisable");
                }
                if (mb != null) StopCoroutines(mb, c => true);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj.m_DestroyPending && t <= 0f)
            {
                for (int i = 0; i < s_PendingDestroy.Count; i++)
                    if (ReferenceEquals(s_PendingDestroy[i].Key, obj))
                        s_PendingDestroy[i] = new KeyValuePair<Object, float>(obj, Math.Min(s_PendingDestroy[i].Value, Time.time));
                return;
            }
            obj.m_DestroyPending = true;
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            float now = Time.time;
            var due = new List<Object>();
            s_PendingDestroy.RemoveAll(p =>
            {
                if (p.Value > now) return false;
                due.Add(p.Key);
                return true;
            });
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed || obj.m_Destroying) return;
            obj.m_Destroying = true;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                Transform t = go.transform;
                var tree = new List<GameObject>();
                CollectTree(t, tree);
                foreach (GameObject g in tree)
                {
                    g.m_Destroying = true;
                    foreach (Component c in g.m_Components.ToArray()) Disable(c);
                }
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray()) CallOnDestroy(c);
                if (t.m_Parent != null) { t.m_Parent.m_Children.Remove(t); t.m_Parent = null; }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components) { c.m_Destroyed = true; Unregister(c); }
                    g.m_Destroyed = true;
                    s_Objects.Remove(g);
                }
            }
            else if (comp != null)
            {
                Disable(comp);
                CallOnDestroy(comp);
                comp.m_GameObject.m_Components.Remove(comp);
                comp.m_Destroyed = true;
                Unregister(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void CollectTree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (Transform c in t.m_Children.ToArray()) CollectTree(c, into);
        }

        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null) return;
            MonoBehaviour mb = b as MonoBehaviour;
            if (b.m_OnEnableCalled)
            {
                b.m_OnEnableCalled = false;
                if (mb != null) Call(mb, "OnDisable");
            }
            if (mb != null) StopCoroutines(mb, x => true);
        }

        static void CallOnDestroy(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_Awoken) Call(mb, "OnDestroy");
        }

        static void Unregister(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) s_Behaviours.Remove(mb);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            var stopped = new List<Coroutine>();
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner && !c.m_Done && match(c)) stopped.Add(c);
            if (stopped.Count == 0) return;
            foreach (Coroutine c in stopped) { c.m_Done = true; s_Coroutines.Remove(c); }
            foreach (Coroutine c in stopped) ResumeWaiters(c);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
            ResumeWaiters(co);
        }

        static void ResumeWaiters(Coroutine co)
        {
            Coroutine[] waiters = co.m_Waiters.ToArray();
            co.m_Waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (w.m_Done) continue;
                if (w.m_Running) { w.m_Wait = Coroutine.Wait.Frame; w.m_ResumeFrame = Time.frameCount + 1; }
                else Step(w);
            }
        }

        static void Step(Coroutine co)
        {
            if (co.m_Done) return;
            bool more;
            co.m_Running = true;
            try
            {
                try { more = co.m_Routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.m_Done) return;
                if (!more) { Finish(co); return; }
                object y = co.m_Routine.Current;
                int frame = Time.frameCount;
                co.m_ResumeFrame = frame + 1;
                co.m_Wait = Coroutine.Wait.Frame;
                if (y is WaitForSeconds)
                {
                    co.m_Wait = Coroutine.Wait.Seconds;
                    co.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_Wait = Coroutine.Wait.EndOfFrame;
                    co.m_ResumeFrame = s_InEndOfFrame ? frame + 1 : frame;
                }
                else if (y is WaitForFixedUpdate)
                {
                    co.m_Wait = Coroutine.Wait.FixedUpdate;
                }
                else if (y is WWW)
                {
                    co.m_Wait = Coroutine.Wait.Web;
                    co.m_Web = (WWW)y;
                }
                else if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    if (!other.m_Done) { co.m_Wait = Coroutine.Wait.Other; other.m_Waiters.Add(co); }
                }
                else if (y is IEnumerator)
                {
                    var child = new Coroutine { m_Owner = co.m_Owner, m_Routine = (IEnumerator)y };
                    co.m_Wait = Coroutine.Wait.Other;
                    child.m_Waiters.Add(co);
                    s_Coroutines.Add(child);
                    Step(child);
                }
            }
            finally
            {
                co.m_Running = false;
            }
        }

        static void RunCoroutines(Coroutine.Wait phase)
        {
            int frame = Time.frameCount;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || frame < co.m_ResumeFrame) continue;
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.Frame: ready = phase == Coroutine.Wait.Frame; break;
                    case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.Frame && Time.time >= co.m_ResumeTime; break;
                    case Coroutine.Wait.Web: ready = phase == Coroutine.Wait.Frame && (co.m_Web == null || co.m_Web.isDone); break;
                    case Coroutine.Wait.EndOfFrame: ready = phase == Coroutine.Wait.EndOfFrame; break;
                    case Coroutine.Wait.FixedUpdate: ready = phase == Coroutine.Wait.FixedUpdate; break;
                    default: ready = false; break;
                }
                if (ready) Step(co);
            }
        }

        // ---- one frame ----

        internal static void Frame()
        {
            if (s_Stopped) return;
            Time.BeginFrame();
            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                mb.m_Started = true;
                IEnumerator routine = Call(mb, "Start") as IEnumerator;
                if (routine != null && mb.isActiveAndEnabled) StartCoroutine(mb, routine, "Start");
            }
            // No FixedUpdate message is ever sent, and this fixed phase runs exactly once per
            // frame, before Update; Unity calls FixedUpdate on scripts and runs its fixed step
            // zero or more times per frame, depending on elapsed time.
            RunCoroutines(Coroutine.Wait.FixedUpdate);
            Physics.CheckTriggers();
            foreach (MonoBehaviour mb in all)
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "Update");
            RunCoroutines(Coroutine.Wait.Frame);
            foreach (MonoBehaviour mb in all)
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            s_InEndOfFrame = true;
            try { RunCoroutines(Coroutine.Wait.EndOfFrame); }
            finally { s_InEndOfFrame = false; }
            ProcessDestroys();
        }

        internal static void Quit()
        {
            // Only OnApplicationQuit is sent, and the behaviours stay registered until Reset;
            // Unity then tears down the scene, which also sends OnDisable and OnDestroy.
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Call(mb, "OnApplicationQuit");
            s_Stopped = true;
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_InEndOfFrame = false;
            s_Stopped = false;
        }
    }
}
