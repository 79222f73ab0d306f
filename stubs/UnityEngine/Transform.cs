// Stand-in for the Unity engine: Transform (hierarchy and parent-child space math).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Hosting;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform) return;
            for (Transform t = parent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of its own descendant " + parent.name);
                    return;
                }
            }
            Vector3 worldPos = position, worldScale = lossyScale;
            Quaternion worldRot = rotation;
            bool wasActive = go.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.RemoveRoot(go);
            parentTransform = Object.IsNull(parent) ? null : parent;
            if (parentTransform != null) parentTransform.children.Add(this);
            else Engine.AddRoot(go);
            if (worldPositionStays)
            {
                localRot = parentTransform == null ? worldRot : Quaternion.Inverse(parentTransform.rotation) * worldRot;
                localPos = parentTransform == null ? worldPos : parentTransform.InverseTransformPoint(worldPos);
                Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                localScl = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            if (wasActive != go.activeInHierarchy) Engine.ActivityChanged(this);
        }

        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRot = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // This multiplies the ancestors' local scales component by component. Unity's
            // lossyScale also takes rotation into account when a rotated parent is scaled
            // unevenly, so the two can differ there.
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        /// <summary>Local point to world space.</summary>
        private Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        /// <summary>World point to local space.</summary>
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }

        public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

        public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

        /// <summary>A direct child by name, or a path of child names "a/b/c"; inactive children count.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            return FindPath(name.Split('/'), 0);
        }

        public Transform FindChild(string name) { return Find(name); }

        internal Transform FindPath(string[] parts, int start)
        {
            Transform current = this;
            for (int i = start; i < parts.Length && current != null; i++)
            {
                if (parts[i].Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.go.GetName() == parts[i])
                    {
                        next = child;
                        break;
                    }
                }
                current = next;
            }
            return current;
        }

        /// <summary>This transform and all its descendants, depth first (a snapshot).</summary>
        internal List<Transform> Subtree()
        {
            var list = new List<Transform>();
            AddSubtree(list);
            return list;
        }

        private void AddSubtree(List<Transform> list)
        {
            list.Add(this);
            foreach (Transform child in children) child.AddSubtree(list);
        }

        internal void CopyLocal(Transform source)
        {
            localPos = source.localPos;
            localRot = source.localRot;
            localScl = source.localScl;
        }
    }
}
