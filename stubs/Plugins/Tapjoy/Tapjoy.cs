// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy, TapjoyRuntimeCallbacks): accepts event tracking calls and does nothing else.
namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static void TrackEvent(string category, string name, long value) { }

        public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { }
    }

    /// <summary>Callbacks the SDK asks the game for; a game subclasses it.</summary>
    public abstract class TapjoyRuntimeCallbacks
    {
        public virtual string GetFyberUserId()
        {
            return null;
        }
    }
}
