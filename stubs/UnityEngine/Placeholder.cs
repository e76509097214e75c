// Stand-in of the Unity engine, host part: blank placeholder objects for scene/prefab content no file provides.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A placeholder GameObject stands for a scene or prefab object whose data no file provides. Asking it for a
    /// component it lacks adds one; a component added that way gets its serialized references (public or
    /// [SerializeField] fields of engine object types) filled with blank objects, as if a scene had assigned them.
    /// Left unset: [HideInInspector] fields, links to components of the holder's own kind or to scripts linking back to it (runtime state, and
    /// they would nest without end); nesting stops after a few levels.
    /// </summary>
    public static class Placeholder
    {
        const int MaxDepth = 3;
        [ThreadStatic] static int s_depth;

        /// <summary>A blank placeholder GameObject in the scene.</summary>
        public static GameObject Create(string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            return go;
        }

        /// <summary>A blank placeholder prefab (an asset: not in the scene, no life cycle until instantiated).</summary>
        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            MakeAsset(go);
            return go;
        }

        internal static void MakeAsset(GameObject go)
        {
            go.m_asset = true;
            go.m_activeInHierarchy = false;
            PlayerLoop.Unregister(go);
        }

        internal static Transform Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name);
            go.m_placeholder = true;
            if (parent.gameObject.m_asset) MakeAsset(go);
            go.m_transform.SetParent(parent, false);
            return go.m_transform;
        }

        /// <summary>Numbered names (TitleMark1, TitleMark2, ...) are made up to this number only, so loops that look for
        /// the next number until none is found end.</summary>
        const int MaxNumbered = 32;
        internal static bool MakesChild(string name)
        {
            int k = name.Length;
            while (k > 0 && char.IsDigit(name[k - 1])) k--;
            return !int.TryParse(name.Substring(k), out int n) || n <= MaxNumbered;
        }

        static readonly Dictionary<Type, Action<Component>> s_fillers = new Dictionary<Type, Action<Component>>();

        /// <summary>Host part: content no file provides for each placeholder component of a kind made from now on (a model's animator controller).</summary>
        public static void RegisterFiller<T>(Action<T> fill) where T : Component { s_fillers[typeof(T)] = c => fill((T)c); }

        /// <summary>Adds (and fills) a missing component on a placeholder object; null for types that can't be made.</summary>
        internal static Component Provide(GameObject go, Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform) && go.m_transform is RectTransform) return go.m_transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            Component c = Lifecycle.Add(go, type, true);
            if (c != null && s_fillers.TryGetValue(type, out Action<Component> fill)) fill(c);
            return c;
        }

        /// <summary>Fills the unset serialized references of a component with blank objects of the fields' types.</summary>
        public static void Fill(Component c)
        {
            if (c == null || s_depth >= MaxDepth) return;
            s_depth++;
            try { FillObject(c, c.GetType(), c.transform, 0); }
            finally { s_depth--; }
        }

        static void FillObject(object target, Type type, Transform owner, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    // runtime state rather than scene wiring: hidden fields, and links to objects of the holder's own kind
                    if (f.IsDefined(typeof(HideInInspector), true)) continue;
                    if (typeof(Component).IsAssignableFrom(f.FieldType) && (f.FieldType.IsAssignableFrom(type) || type.IsAssignableFrom(f.FieldType) || LinksBack(f.FieldType, type))) continue;
                    object cur = f.GetValue(target);
                    if (cur is Array arr && arr.Rank == 1 && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {   // an array the script sizes itself (new GameObject[3]): the scene fills its slots
                        for (int i = 0; i < arr.Length; i++)
                            if (!(arr.GetValue(i) is Object e && e != null)) arr.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, owner, depth), i);
                        continue;
                    }
                    if (cur is Object uo ? uo != null : cur != null) continue;
                    object v = Make(f.FieldType, f.Name, owner, depth);
                    if (v != null) f.SetValue(target, v);
                }
            }
        }

        /// <summary>A script that holds a link back to the holder's kind (a bullet and its shooter) is paired at run time.</summary>
        static bool LinksBack(Type ft, Type holder)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(ft)) return false;
            foreach (FieldInfo g in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((g.IsPublic || g.IsDefined(typeof(SerializeField), true)) && typeof(MonoBehaviour).IsAssignableFrom(g.FieldType) && g.FieldType.IsAssignableFrom(holder)) return true;
            return false;
        }

        static object Make(Type ft, string name, Transform owner, int depth)
        {
            if (ft == typeof(string)) return "";
            if (ft.IsArray) return ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0) : null;
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (ft == typeof(GameObject)) return Child(owner, name).gameObject;
                if (ft == typeof(Transform)) return Child(owner, name);
                if (ft == typeof(RectTransform)) return Child(owner, name).gameObject.AddComponent<RectTransform>();
                if (typeof(Component).IsAssignableFrom(ft))
                {
                    if (s_depth >= MaxDepth) return null;
                    if (ft.IsAbstract) return null;
                    Transform child = Child(owner, name);
                    return Provide(child.gameObject, ft);
                }
                if (ft.IsAbstract || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                Object o = (Object)Activator.CreateInstance(ft, true);
                o.name = name;
                return o;
            }
            if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft) && depth < 2
                && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(IEnumerable).IsAssignableFrom(ft))
            {
                object inst = Activator.CreateInstance(ft);
                FillObject(inst, ft, owner, depth + 1);
                return inst;
            }
            return null;
        }
    }
}
