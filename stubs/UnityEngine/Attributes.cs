// Stand-in of the Unity engine: attributes the scripts put on their classes, fields and methods.
using System;

namespace UnityEngine
{
    /// <summary>Serialized field: copied by Instantiate, filled on placeholders, written by JsonUtility.</summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>Marker; placeholders leave such fields unset.</summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>AddComponent adds the required component first when the object lacks it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
