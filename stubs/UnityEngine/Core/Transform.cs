// Stand-in for Unity's Transform: parent/children hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRaw;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public bool hasChanged { get; set; }
        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentRaw == null ? localPos : parentRaw.TransformPoint(localPos); }
            set { localPosition = parentRaw == null ? value : parentRaw.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRaw == null ? localRot : parentRaw.rotation * localRot; }
            set { localRotation = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentRaw == null ? localScl : Vector3.Scale(parentRaw.lossyScale, localScl); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Transform parent { get { return parentRaw; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentRaw != null) { t = t.parentRaw; } return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this)))
            {
                return;
            }
            bool was = go.activeInHierarchy, now = go.activeSelf && (p == null || p.gameObject.activeInHierarchy);
            if (was && !now)
            {
                PlayerLoop.Deactivate(go);
            }
            SetParentRaw(p, worldPositionStays);
            if (!was && now)
            {
                PlayerLoop.Activate(go);
            }
        }

        internal void SetParentRaw(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            DetachRaw();
            parentRaw = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            hasChanged = true;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        internal void DetachRaw()
        {
            parentRaw?.children.Remove(this);
            parentRaw = null;
        }

        internal void ReplaceWith(Transform t)
        {
            t.parentRaw = parentRaw;
            if (parentRaw != null)
            {
                parentRaw.children[parentRaw.children.IndexOf(this)] = t;
            }
            t.children.AddRange(children);
            foreach (Transform c in children)
            {
                c.parentRaw = t;
            }
            t.localPos = localPos;
            t.localRot = localRot;
            t.localScl = localScl;
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToArray())
            {
                c.SetParent(null, true);
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentRaw)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        List<Transform> Siblings { get { return parentRaw?.children; } }
        /// <summary>
        /// A root transform has no sibling order here: GetSiblingIndex gives 0 and SetSiblingIndex
        /// does nothing, whereas Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return Siblings?.IndexOf(this) ?? 0; }
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            if (s != null)
            {
                s.Remove(this);
                s.Insert(Mathf.Clamp(index, 0, s.Count), this);
            }
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentRaw)
            {
                p = t.localRot * Vector3.Scale(t.localScl, p) + t.localPos;
            }
            return p;
        }

        // The world-space box around the eight corners of a local box.
        internal Bounds WorldBounds(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            var world = new Bounds(TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                world.Encapsulate(TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)));
            }
            return world;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentRaw != null)
            {
                p = parentRaw.InverseTransformPoint(p);
            }
            p = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(p.x, localScl.x), Div(p.y, localScl.y), Div(p.z, localScl.z));
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }
    }
}
