// Stand-in of the Unity engine: Transform hierarchy (world values computed through the parent chain) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        protected internal Transform() { }

        /// <summary>Moves the hierarchy links and local values to a replacing transform (RectTransform added).</summary>
        internal void MoveTo(Transform t)
        {
            t.m_parent = m_parent;
            if (m_parent != null) { int i = m_parent.m_children.IndexOf(this); if (i >= 0) m_parent.m_children[i] = t; }
            foreach (Transform c in m_children) { c.m_parent = t; t.m_children.Add(c); }
            m_children.Clear();
            t.m_localPosition = m_localPosition; t.m_localRotation = m_localRotation; t.m_localScale = m_localScale;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return gameObject;
            foreach (Transform c in m_children.ToArray())
                foreach (GameObject g in c.SelfAndDescendants()) yield return g;
        }

        public bool hasChanged { get; set; } = true;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            // Scales are multiplied per axis and rotation is ignored, so under a rotated,
            // non-uniformly scaled parent this differs from Unity, which derives lossyScale from
            // the full world matrix.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = rotation * (Quaternion.Inverse(rotation) * q * rotation);
        }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- hierarchy ----
        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == (object)m_parent) return;
            if (p != null && (p == this || p.IsChildOf(this))) { Debug.LogError("SetParent: would make a loop"); return; }
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = p;
            if (p != null) { p.m_children.Add(this); gameObject.m_sceneHandle = p.gameObject.m_sceneHandle; }
            if (worldPositionStays)
            {
                rotation = wr; position = wp;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x != 0 ? ws.x / ps.x : ws.x, ps.y != 0 ? ws.y / ps.y : ws.y, ps.z != 0 ? ws.z / ps.z : ws.z);
            }
            hasChanged = true;
            Lifecycle.RefreshActivation(gameObject);
        }
        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount { get { return m_children.Count; } }
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return m_children[index]; }
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_parent) if (t == (object)p) return true;
            return false;
        }

        /// <summary>Child by name or by path "a/b/c" below this transform.</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur.m_children) if (!c.m_destroyed && c.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!cur.gameObject.m_placeholder || !Placeholder.MakesChild(part)) return null;
                    next = Placeholder.Child(cur, part);
                }
                cur = next;
            }
            return cur;
        }
        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
        public int GetChildCount() { return childCount; }
    }

    /// <summary>
    /// Empty here: Unity's RectTransform carries anchors, pivot, sizeDelta and rect, and none of
    /// these exist in this stub.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
