// Stand-in of the Unity engine: the script life cycle (Awake/OnEnable/Start/OnDisable/OnDestroy, messages by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the script life cycle of components. Add first creates any required component,
    /// attaches the new one through Create, then calls Wake: Awake runs once, OnEnable runs once
    /// per enable, and Start is queued with PlayerLoop. Sleep sends OnDisable, and
    /// RefreshActivation also stops coroutines when an object becomes inactive in the hierarchy.
    /// Messages are found by reflection, with Find caching the parameterless method per type and
    /// name, and exceptions thrown inside them are logged rather than rethrown. DestroyGameObject
    /// disables the whole subtree, then runs OnDestroy from the parent down, and only then marks
    /// every object destroyed and detaches the root from its parent.
    /// </summary>
    internal static class Lifecycle
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> s_noArg = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless method of that name declared anywhere up the type chain, or null.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            lock (s_noArg)
            {
                if (s_noArg.TryGetValue((type, name), out MethodInfo m)) return m;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethods(Flags | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                    if (m != null) break;
                }
                s_noArg[(type, name)] = m;
                return m;
            }
        }

        /// <summary>Calls a message (no argument) on a script; errors are logged as the engine does.</summary>
        internal static object Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        /// <summary>Calls a method by name with zero or one argument; returns its result.</summary>
        internal static object Call(Component target, string name, object value, bool throwMissing)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    object[] args;
                    if (ps.Length == 0) args = null;
                    else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) args = new[] { value };
                    else if (ps.Length == 1 && value == null) args = new[] { Activator.CreateInstance(ps[0].ParameterType) };
                    else continue;
                    try { return m.Invoke(target, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
                }
            }
            return null;
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool found = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_destroyed || !(c is MonoBehaviour)) continue;
                bool has = false;
                for (Type t = c.GetType(); t != null && !has; t = t.BaseType)
                    has = t.GetMethods(Flags | BindingFlags.DeclaredOnly).Any(m => m.Name == name && m.GetParameters().Length <= 1);
                if (!has) continue;
                found = true;
                Call(c, name, value, false);
            }
            return found;
        }

        // ---- adding ----
        internal static Component Add(GameObject go, Type type, bool fill)
        {
            if (go == null || go.m_destroyed) return null;
            // Only the first required type, m_Type0, is added here, while Unity's RequireComponent
            // can also name a second and a third type.
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0 })
                    if (req != null && req != type && go.m_components.Find(x => !x.m_destroyed && req.IsInstanceOfType(x)) == null && !req.IsAbstract)
                        Add(go, req, fill);
            Component c = Create(go, type);
            if (c == null) return null;
            if (fill) Placeholder.Fill(c);
            Wake(c);
            return c;
        }

        /// <summary>Creates and attaches the component without any message.</summary>
        internal static Component Create(GameObject go, Type type)
        {
            if (go == null || go.m_destroyed) return null;
            if (type == typeof(Transform)) return go.m_transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: " + type + " is not a concrete component type");
                return null;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            if (c is RectTransform rt) { go.m_transform.MoveTo(rt); go.m_components[0] = rt; go.m_transform = rt; return c; }
            go.m_components.Add(c);
            return c;
        }

        /// <summary>Awake (+OnEnable, Start queued) when the object is active.</summary>
        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || c.m_destroyed || !c.m_gameObject.activeInHierarchy) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Message(mb, "Awake");
                if (mb.m_destroyed) return;
            }
            if (mb.m_enabled && !mb.m_enableCalled && mb.m_gameObject.activeInHierarchy)
            {
                mb.m_enableCalled = true;
                Message(mb, "OnEnable");
            }
            if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; PlayerLoop.QueueStart(mb); }
        }

        internal static void Sleep(MonoBehaviour mb)
        {
            if (!mb.m_enableCalled) return;
            mb.m_enableCalled = false;
            Message(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.m_destroyed || !b.m_gameObject.activeInHierarchy) return;
            if (b.m_enabled) Wake(mb); else Sleep(mb);
        }

        /// <summary>After SetActive or a parent change: tells every object in the subtree whose active state changed.</summary>
        internal static void RefreshActivation(GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now != go.m_activeInHierarchy)
            {
                go.m_activeInHierarchy = now;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || c.m_destroyed) continue;
                    if (now) Wake(mb);
                    else { Sleep(mb); Coroutines.StopAll(mb); }
                }
            }
            foreach (Transform child in go.m_transform.m_children.ToArray()) RefreshActivation(child.gameObject);
        }

        // ---- destruction ----
        internal static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is Transform) { Debug.LogError("Can't destroy Transform component"); return; }
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.m_awoken) Message(mb, "OnDestroy");
                Coroutines.StopAll(mb);
                Invoker.Cancel(mb, null);
            }
            c.m_destroyed = true;
            if (c.m_gameObject != null) c.m_gameObject.m_components.Remove(c);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            // disable first (whole subtree), then OnDestroy, parent before children as the engine does
            foreach (GameObject g in go.m_transform.SelfAndDescendants().ToArray())
                foreach (Component c in g.m_components.ToArray())
                    if (c is MonoBehaviour mb && !c.m_destroyed) Sleep(mb);
            // the objects are freed once every OnDestroy of the subtree has run: a script's OnDestroy still reaches its siblings
            GameObject[] subtree = go.m_transform.SelfAndDescendants().ToArray();
            foreach (GameObject g in subtree)
            {
                if (g.m_destroyed) continue;
                foreach (Component c in g.m_components.ToArray())
                {
                    if (c.m_destroyed || !(c is MonoBehaviour mb)) continue;
                    if (mb.m_awoken) Message(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                    Invoker.Cancel(mb, null);
                }
            }
            foreach (GameObject g in subtree)
            {
                if (g.m_destroyed) continue;
                foreach (Component c in g.m_components) c.m_destroyed = true;
                g.m_destroyed = true;
                g.m_activeInHierarchy = false;
                PlayerLoop.Unregister(g);
            }
            Transform p = go.m_transform.m_parent;
            if (p != null) p.m_children.Remove(go.m_transform);
            go.m_transform.m_parent = null;
        }
    }
}
