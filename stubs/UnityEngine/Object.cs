// Stand-in of the Unity engine: UnityEngine.Object (null-compare of destroyed objects, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object. A destroyed object compares equal to null.</summary>
    public class Object
    {
        static int s_nextId;
        int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
        internal void NewId() { m_id = System.Threading.Interlocked.Increment(ref s_nextId); }
        internal bool m_destroyed;
        internal bool m_destroyPending;
        string m_name = "";

        public string name { get { return GetName(); } set { SetName(value ?? ""); } }
        internal virtual string GetName() { return m_name; }
        internal virtual void SetName(string value) { m_name = value; }

        public override int GetHashCode() { return m_id; }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return this == o;
        }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { PlayerLoop.DestroyLater(obj, t); return; }
            obj.m_destroyPending = true;
            PlayerLoop.QueueDestroy(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy assets unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        public static void DestroyObject(Object obj) { Destroy(obj); }

        /// <summary>Runs the destruction itself (OnDisable/OnDestroy, children, components).</summary>
        internal virtual void DestroyNow() { m_destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component c) go = c.gameObject;
            if (go != null) go.transform.root.gameObject.m_dontDestroy = true;
        }

        // ---- instantiation ----
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null, false); }

        // ---- finding ----
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EnumerateLive(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        internal static IEnumerable<Object> EnumerateLive(Type type, bool includeInactive)
        {
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) { yield return go; continue; }
                foreach (Component c in go.m_components.ToArray())
                    if (c != null && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
