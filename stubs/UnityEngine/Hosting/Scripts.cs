// Stand-in for the Unity player: script lifecycle, messages by name, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Hosting
{
    /// <summary>The engine messages a script type implements, found by name (private or public, base classes too).</summary>
    internal sealed class ScriptInfo
    {
        internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, OnApplicationFocus;
        internal readonly Dictionary<string, MethodInfo[]> ByName = new Dictionary<string, MethodInfo[]>();
    }

    public static partial class Engine
    {
        internal enum MessageScope { Self, Children, Parents }

        private sealed class InvokeEntry
        {
            internal MonoBehaviour Target;
            internal MethodInfo Method;
            internal string Name;
            internal double Due;
            internal float Rate;
            internal bool Cancelled;
        }

        private static readonly Dictionary<Type, ScriptInfo> infos = new Dictionary<Type, ScriptInfo>();
        internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Component> deferred = new List<Component>();
        internal static int DeferDepth;

        internal static ScriptInfo Info(Type type)
        {
            lock (infos)
            {
                if (infos.TryGetValue(type, out ScriptInfo info)) return info;
                info = new ScriptInfo();
                infos[type] = info;
                info.Awake = Lifecycle(info, type, "Awake", false);
                info.OnEnable = Lifecycle(info, type, "OnEnable", false);
                info.Start = Lifecycle(info, type, "Start", false);
                info.Update = Lifecycle(info, type, "Update", false);
                info.FixedUpdate = Lifecycle(info, type, "FixedUpdate", false);
                info.LateUpdate = Lifecycle(info, type, "LateUpdate", false);
                info.OnDisable = Lifecycle(info, type, "OnDisable", false);
                info.OnDestroy = Lifecycle(info, type, "OnDestroy", false);
                info.OnApplicationFocus = Lifecycle(info, type, "OnApplicationFocus", true);
                return info;
            }
        }

        private static MethodInfo Lifecycle(ScriptInfo info, Type type, string name, bool boolArgument)
        {
            foreach (MethodInfo m in Methods(info, type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (boolArgument ? ps.Length == 1 && ps[0].ParameterType == typeof(bool) : ps.Length == 0) return m;
            }
            return null;
        }

        /// <summary>Instance methods of that name, most derived first, declared below MonoBehaviour.</summary>
        internal static MethodInfo[] Methods(ScriptInfo info, Type type, string name)
        {
            lock (info.ByName)
            {
                if (info.ByName.TryGetValue(name, out MethodInfo[] found)) return found;
                var list = new List<MethodInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        if (!list.Exists(x => SameParameters(x, m))) list.Add(m);
                    }
                }
                found = list.ToArray();
                info.ByName[name] = found;
                return found;
            }
        }

        private static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
            if (pa.Length != pb.Length) return false;
            for (int i = 0; i < pa.Length; i++)
            {
                if (pa[i].ParameterType != pb[i].ParameterType) return false;
            }
            return true;
        }

        /// <summary>Calls a script method; exceptions are logged; a returned IEnumerator runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour target, MethodInfo method, params object[] args)
        {
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any called method that returns an IEnumerator is started as a coroutine here,
                // including Awake, OnEnable and Update. Unity runs only some messages, such as
                // Start, as coroutines and reports Awake or Update declared that way as a script
                // error.
                if (result is IEnumerator routine && !target.destroyed && target.go.activeInHierarchy)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (Object.IsNull(go))
            {
                Debug.LogError("AddComponent on a destroyed GameObject");
                return null;
            }
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            }
            Component c = Attach(go, type);
            if (c != null) Sync(c);
            return c;
        }

        /// <summary>Creates the component by its parameterless constructor (a script without one is made as Unity
        /// makes it, with only its bases' constructors run) and attaches it; awakening is left to the caller
        /// (queued while a builder or an instantiation runs).</summary>
        internal static Component Attach(GameObject go, Type type)
        {
            Component c;
            try
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type made = type;
                while (made.GetConstructor(flags, null, Type.EmptyTypes, null) == null) made = made.BaseType;
                c = (Component)(made == type ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
                if (made != type) made.GetConstructor(flags, null, Type.EmptyTypes, null).Invoke(c, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb.info = Info(type);
                if (!go.asset) Live.Add(mb);
            }
            if (DeferDepth > 0)
            {
                c.pendingAwake = true;
                deferred.Add(c);
            }
            return c;
        }

        internal static void EndDefer()
        {
            if (--DeferDepth > 0) return;
            DeferDepth = 0;
            Component[] batch = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in batch)
            {
                c.pendingAwake = false;
                Sync(c);
            }
        }

        /// <summary>Brings a script to the state its object and flag ask for: Awake once when active,
        /// OnEnable/OnDisable on changes (queuing Start), coroutines stopped when inactive.</summary>
        internal static void Sync(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed || mb.pendingAwake || mb.go == null || mb.go.asset) return;
            bool active = mb.go.activeInHierarchy;
            if (!active && mb.coroutines.Count > 0) StopCoroutines(mb);
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, mb.info.Awake);
                if (mb.destroyed) return;
                active = mb.go.activeInHierarchy;
            }
            bool enable = active && mb.enabledFlag;
            if (enable && !mb.onEnabled)
            {
                mb.onEnabled = true;
                if (!mb.started && !mb.startQueued)
                {
                    mb.startQueued = true;
                    mb.startFrame = FrameCount;
                    startQueue.Add(mb);
                }
                Call(mb, mb.info.OnEnable);
            }
            else if (!enable && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, mb.info.OnDisable);
            }
        }

        internal static void ActivityChanged(Transform root)
        {
            foreach (Transform t in root.Subtree())
            {
                foreach (Component c in t.go.components.ToArray()) Sync(c);
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in startQueue.ToArray())
            {
                if (mb.startFrame >= FrameCount) continue;
                mb.startQueued = false;
                if (mb.destroyed || mb.started || !mb.onEnabled) continue;
                mb.started = true;
                Call(mb, mb.info.Start);
            }
            startQueue.RemoveAll(mb => !mb.startQueued);
        }

        private static void RunScripts(Func<ScriptInfo, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in Live.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.onEnabled) continue;
                MethodInfo m = pick(mb.info);
                if (m != null) Call(mb, m);
            }
        }

        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options, MessageScope scope)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            var targets = new List<GameObject>();
            if (scope == MessageScope.Children)
            {
                foreach (Transform t in go.transform.Subtree()) targets.Add(t.go);
            }
            else if (scope == MessageScope.Parents)
            {
                for (Transform t = go.transform; t != null; t = t.parentTransform) targets.Add(t.go);
            }
            else
            {
                targets.Add(go);
            }
            bool received = false;
            foreach (GameObject target in targets)
            {
                if (!target.destroyed && target.activeInHierarchy) received |= Deliver(target, name, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                string op = scope == MessageScope.Children ? "BroadcastMessage" : scope == MessageScope.Parents ? "SendMessageUpwards" : "SendMessage";
                Debug.LogError(op + " " + name + " has no receiver!");
            }
        }

        private static bool Deliver(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo[] methods = Methods(mb.info, mb.GetType(), name);
                if (methods.Length == 0) continue;
                received = true;
                MethodInfo pick = null;
                if (value != null)
                {
                    pick = Array.Find(methods, m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
                }
                if (pick == null) pick = Array.Find(methods, m => m.GetParameters().Length == 0);
                if (pick == null)
                {
                    Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": it takes "
                        + methods[0].GetParameters().Length + " parameter(s) and the message carries " + (value == null ? "none" : value.GetType().Name));
                    continue;
                }
                Call(mb, pick, pick.GetParameters().Length == 0 ? null : new[] { value });
            }
            return received;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            owner.coroutines.Add(co);
            routines.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                co.wait = Coroutine.Wait.None;
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    Finish(co);
                    return;
                }
                object current = co.routine.Current;
                if (current is WaitForSeconds seconds)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.until = Now + seconds.seconds;
                    co.frame = FrameCount;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                    co.frame = EndOfFrameAhead ? FrameCount : FrameCount + 1;
                    return;
                }
                Coroutine other = current as Coroutine;
                co.child = null;
                if (current is IEnumerator nested)
                {
                    other = co.child = StartCoroutine(co.owner, nested);
                    if (co.done) return;
                }
                if (other != null)
                {
                    if (other.done) continue;
                    co.wait = Coroutine.Wait.Routine;
                    other.waiters.Add(co);
                    return;
                }
                if (current is AsyncOperation op)
                {
                    co.wait = Coroutine.Wait.Operation;
                    co.operation = op;
                    return;
                }
                co.wait = Coroutine.Wait.Frame;
                co.frame = FrameCount;
                return;
            }
        }

        /// <summary>A coroutine ran to its end: the ones waiting on it go on at once.</summary>
        private static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            Coroutine[] waiters = co.waiters.ToArray();
            co.waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.done && w.wait == Coroutine.Wait.Routine) Advance(w);
            }
        }

        /// <summary>Stops a coroutine and the nested routine it waits in; coroutines waiting on it stay waiting.</summary>
        internal static void StopCoroutine(Coroutine co)
        {
            while (co != null && !co.done)
            {
                co.done = true;
                co.owner.coroutines.Remove(co);
                co = co.wait == Coroutine.Wait.Routine ? co.child : null;
            }
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.coroutines.ToArray()) StopCoroutine(co);
        }

        private static void ResumeCoroutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done) continue;
                switch (co.wait)
                {
                    case Coroutine.Wait.Frame:
                        if (co.frame < FrameCount) Advance(co);
                        break;
                    case Coroutine.Wait.Seconds:
                        if (co.frame < FrameCount && Now + 1e-5 >= co.until) Advance(co);
                        break;
                    case Coroutine.Wait.Operation:
                        if (co.operation.done) Advance(co);
                        break;
                }
            }
            routines.RemoveAll(co => co.done);
        }

        private static void ResumeEndOfFrame()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (!co.done && co.wait == Coroutine.Wait.EndOfFrame && co.frame <= FrameCount) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float rate)
        {
            MethodInfo method = Array.Find(Methods(target.info, target.GetType(), name ?? string.Empty), m => m.GetParameters().Length == 0);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { Target = target, Method = method, Name = name, Due = Now + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.Target, target) && (name == null || e.Name == name)) e.Cancelled = true;
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Target.destroyed)
                {
                    e.Cancelled = true;
                    continue;
                }
                if (Now + 1e-5 < e.Due) continue;
                if (e.Rate < 0f) e.Cancelled = true;
                else e.Due = e.Rate > 0f ? e.Due + e.Rate : Now;
                Call(e.Target, e.Method);
            }
            invokes.RemoveAll(e => e.Cancelled);
        }
    }
}
