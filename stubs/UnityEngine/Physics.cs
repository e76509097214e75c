// Stand-in of the Unity engine: colliders, rigidbodies and Physics (ray casts hit nothing: no physics world).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class BoxCollider : Collider
    {
        /// <summary>World-space box: center and size through the transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>
        /// Always a miss here, while Unity tests the ray against the scene's colliders.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default(RaycastHit); return false; }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return new RaycastHit[0]; }
    }

    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator LayerMask(int i) { return new LayerMask { m_Mask = i }; }
        static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>Built-in layers 0-5 by name; other names get layers from 8 up in the order first asked.</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for any name not defined in the project's layer settings, whereas
            // this stub invents a layer for it.
            int i = Array.IndexOf(s_names, layerName);
            if (i >= 0 && layerName.Length > 0) return i;
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (s_user)
            {
                int k = s_user.IndexOf(layerName);
                if (k < 0) { if (s_user.Count >= 24) return -1; s_user.Add(layerName); k = s_user.Count - 1; }
                return 8 + k;
            }
        }
        static readonly System.Collections.Generic.List<string> s_user = new System.Collections.Generic.List<string>();
    }
}
