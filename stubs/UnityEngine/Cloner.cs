// Stand-in of the Unity engine: Instantiate (clones a GameObject hierarchy with its components' serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly HashSet<Type> s_engineBases = new HashSet<Type>
        { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot, bool worldStays)
        {
            if (ReferenceEquals(original, null) || original.m_destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)CloneObject(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = Build(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component src && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);

            Transform t = root.m_transform;
            if (parent != null)
            {
                t.m_parent = parent; parent.m_children.Add(t);
                root.m_sceneHandle = parent.gameObject.m_sceneHandle;
                root.m_asset = parent.gameObject.m_asset;
                if (worldStays && pos == null)
                {
                    // keep the original's world values under the new parent
                    t.position = srcGo.m_transform.position; t.rotation = srcGo.m_transform.rotation;
                }
            }
            if (pos.HasValue) t.position = pos.Value;
            if (rot.HasValue) t.rotation = rot.Value;
            if (root.m_asset) { PlayerLoop.Unregister(root); foreach (GameObject g in t.SelfAndDescendants()) { g.m_asset = true; PlayerLoop.Unregister(g); } }
            Lifecycle.RefreshActivation(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeInHierarchy = false;       // woken as a whole afterwards
            go.m_active = src.m_active;
            go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic;
            go.m_placeholder = src.m_placeholder;
            map[src] = go;
            Transform st = src.m_transform;
            if (st is RectTransform) Lifecycle.Create(go, typeof(RectTransform));
            Transform t = go.m_transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                Component n = Lifecycle.Create(go, c.GetType());
                if (n is Behaviour nb) nb.m_enabled = ((Behaviour)c).m_enabled;
                map[c] = n;
            }
            foreach (Transform ch in st.m_children)
            {
                if (ch.m_destroyed) continue;
                GameObject cg = Build(ch.gameObject, map);
                cg.m_transform.m_parent = t; t.m_children.Add(cg.m_transform);
            }
            return go;
        }

        static bool IsStub(Type t) { return t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins"; }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            // Any public or [SerializeField] field counts here whatever its type, so a public
            // Dictionary, delegate or interface field is copied to the clone, often as the same
            // reference. Unity's Instantiate instead leaves such a field at the value the new
            // instance was constructed with.
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>Fields the engine would carry over: serialized ones; for stand-in types every plain value field.</summary>
        internal static IEnumerable<FieldInfo> CopiedFields(Type type)
        {
            for (Type t = type; t != null && !s_engineBases.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (Serialized(f)) yield return f;
                    else if (IsStub(t) && !f.IsInitOnly && PlainType(f.FieldType)) yield return f;
                }
        }

        static bool PlainType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return true;
            if (t.IsArray) return PlainType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return PlainType(t.GetGenericArguments()[0]) || t.GetGenericArguments()[0].IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in CopiedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null nested value stays null in the clone here. Unity's serializer does not keep
            // null in a field of a [Serializable] class type, so there the clone gets a new
            // default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 6) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
                return l;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is Delegate) && !(v is IDictionary))
            {
                object copy = CloneMemberwise(v);
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Flags))
                        if (!f.IsStatic && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }

        static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static object CloneMemberwise(object v) { return s_memberwise.Invoke(v, null); }

        /// <summary>Copy of a non-GameObject asset (material, texture, scriptable object...).</summary>
        internal static object CloneObject(Object o)
        {
            Object copy = (Object)CloneMemberwise(o);
            copy.NewId();
            return copy;
        }
    }
}
