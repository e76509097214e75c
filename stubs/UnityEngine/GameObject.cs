// Stand-in of the Unity engine: GameObject (components, activation, find by name/path/tag, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true;
        internal bool m_activeInHierarchy;   // last state the life cycle was told about
        internal bool m_dontDestroy;
        internal bool m_placeholder;
        internal bool m_asset;               // prefab/asset: outside the scene, never woken
        internal int m_sceneHandle;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.Attach(this);
            m_components.Add(m_transform);
            m_sceneHandle = SceneManager.s_activeHandle;
            m_activeInHierarchy = true;
            PlayerLoop.Register(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, and CompareTag just compares strings. Unity rejects a tag
        /// that is not defined in the project's tag list, both when the tag is set and in
        /// CompareTag.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, while Unity accepts only layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public Scene scene { get { return new Scene(m_dontDestroy ? -1 : m_sceneHandle); } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || !m_active || m_asset) return false;
                Transform p = m_transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            m_active = value;
            Lifecycle.RefreshActivation(this);
        }
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform c in m_transform.m_children.ToArray()) c.gameObject.SetActiveRecursively(state);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Lifecycle.Add(this, componentType, m_placeholder); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            if (m_placeholder && !m_destroyed) return Placeholder.Provide(this, type);
            return null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in m_transform.SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            if (m_placeholder && !m_destroyed) return Placeholder.Provide(Placeholder.Child(m_transform, type.Name).gameObject, type);   // on a child, as a scene would hold it
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in m_transform.SelfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                foreach (Component c in go.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.m_components)
                    if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // ---- messages ----
        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = Lifecycle.SendMessage(this, methodName, value);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            string[] parts = path.Split('/');
            foreach (GameObject go in PlayerLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                // check the path upwards
                Transform t = go.m_transform; bool ok = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_parent;
                    if (t == null || t.name != parts[i]) { ok = false; break; }
                }
                if (ok && rooted && t.m_parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        internal override void DestroyNow() { Lifecycle.DestroyGameObject(this); }
    }
}
