// Stand-in for the Unity engine: the base of every engine object (identity, null semantics, destroy, instantiate).
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private int instanceId;
        private string objectName;
        internal bool destroyed;

        public Object()
        {
            instanceId = Interlocked.Increment(ref nextId);
        }

        public string name
        {
            // This getter makes no destroyed check, so reading name after the object is destroyed
            // gives its stored name here, unlike Unity, which throws MissingReferenceException.
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return objectName ?? string.Empty; }

        internal virtual void SetName(string value) { objectName = value; }

        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public override int GetHashCode() { return instanceId; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>Keeps a root object (or the root object of a component) across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroy = true;
        }

        /// <summary>Active objects (or components on active objects) of the type, in hierarchy order.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                foreach (Transform t in root.transform.Subtree())
                {
                    GameObject go = t.gameObject;
                    if (!go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.components)
                    {
                        if (type.IsInstanceOfType(c)) found.Add(c);
                    }
                }
            }
            Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }
    }
}
