// The game's log: tagged messages to the console through UnityEngine.Debug.
using UnityEngine;

public static class LogMgr
{
    /// <summary>Called once by GameMgr.Awake; the console needs no set-up.</summary>
    public static void Init()
    {
    }

    public static void Message(string tag, string format, params object[] args)
    {
        Debug.Log(Format(tag, format, args));
    }

    public static void Warning(string tag, string format, params object[] args)
    {
        Debug.LogWarning(Format(tag, format, args));
    }

    public static void Warning(string text)
    {
        Debug.LogWarning(text);
    }

    public static void Error(string tag, string format, params object[] args)
    {
        Debug.LogError(Format(tag, format, args));
    }

    /// <summary>"[tag] text"; format is applied only when args are given, so a text holding braces prints as is.</summary>
    static string Format(string tag, string format, object[] args)
    {
        string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
        return string.Format("[{0}] {1}", tag, text);
    }
}
