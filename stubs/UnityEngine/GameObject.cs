// Stand-in for the Unity engine: GameObject (components, activity, tags, lookup, messages).
using System;
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool dontDestroy;
        internal bool asset;
        private string objectName;
        private readonly Transform tr;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool asRoot)
        {
            objectName = name;
            asset = Engine.BuildingAsset > 0;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            if (asRoot) Engine.AddRoot(this);
        }

        internal override string GetName() { return objectName ?? string.Empty; }

        internal override void SetName(string value) { objectName = value; }

        public Transform transform { get { return tr; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is taken here, unlike Unity, which throws on a tag that is not defined in its
        /// tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeFlag) return false;
                }
                return true;
            }
        }

        /// <summary>Obsolete Unity 3 accessor: reads activeInHierarchy, writes SetActive.</summary>
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy) Engine.ActivityChanged(tr);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) return found;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T found && !c.destroyed) list.Add(found);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first over this object and its descendants; inactive ones only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            foreach (Transform t in tr.Subtree())
            {
                if (!includeInactive && !t.go.activeInHierarchy) continue;
                foreach (Component c in t.go.components)
                {
                    if (c is T found && !c.destroyed) list.Add(found);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTransform)
            {
                if (!t.go.activeInHierarchy) continue;
                T found = t.go.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.SendMessage(this, methodName, value, options, Engine.MessageScope.Self);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, null, options, Engine.MessageScope.Self);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Engine.SendMessage(this, methodName, parameter, options, Engine.MessageScope.Children);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, null, options, Engine.MessageScope.Children);
        }

        /// <summary>An active object by name, or by path "a/b/c" (a leading '/' anchors at a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                foreach (Transform t in root.transform.Subtree())
                {
                    if (anchored && t.parentTransform != null) break;
                    if (t.go.GetName() != parts[0] || !t.go.activeInHierarchy) continue;
                    Transform hit = parts.Length == 1 ? t : t.FindPath(parts, 1);
                    if (hit != null && hit.go.activeInHierarchy) return hit.go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and null from
            // FindGameObjectWithTag, unlike Unity, which throws.
            var list = new List<GameObject>();
            foreach (GameObject root in Engine.Roots.ToArray())
            {
                foreach (Transform t in root.transform.Subtree())
                {
                    if (t.go.tag == tag && t.go.activeInHierarchy) list.Add(t.go);
                }
            }
            return list.ToArray();
        }
    }
}
