// Stand-in of the Unity engine: UnityEngine.Events / EventSystems / UI / Playables / iOS, which the scripts name in using
// directives only.

namespace UnityEngine.Events
{
    /// <summary>The scripts name this namespace in a using directive only; it must exist.</summary>
    internal static class NamespaceMarker { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The scripts name this namespace in a using directive only; it must exist.</summary>
    internal static class NamespaceMarker { }
}

namespace UnityEngine.UI
{
    /// <summary>The scripts name this namespace in a using directive only; it must exist.</summary>
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Playables
{
    /// <summary>The scripts name this namespace in a using directive only; it must exist.</summary>
    internal static class NamespaceMarker { }
}

namespace UnityEngine.iOS
{
    /// <summary>The scripts name this namespace in a using directive only; it must exist.</summary>
    internal static class NamespaceMarker { }
}
