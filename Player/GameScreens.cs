// The host's part: the screens the game scene holds under "UI Root/Manager/Game". No prefab file provides them, so
// each screen is a blank placeholder carrying its script, as the scene would; its Awake registers it with UIMgr.
using System;
using System.Linq;
using UnityEngine;

public static class GameScreens
{
    /// <summary>Screens of other scenes (login, race choice) or made on demand, not part of the game scene.</summary>
    static readonly Type[] s_NotInGameScene = { typeof(RaceCreateUI), typeof(SelectPcUI) };

    /// <summary>Puts one placeholder per screen script under <paramref name="uiRoot"/>'s Manager/Game; a screen whose Awake fails is left out.</summary>
    public static void Build(GameObject uiRoot)
    {
        Transform game = uiRoot.transform.Find("Manager/Game");
        foreach (Type t in typeof(WrapUIBase).Assembly.GetTypes()
                     .Where(t => typeof(WrapUIBase).IsAssignableFrom(t) && t != typeof(WrapUIBase) && !t.IsAbstract && !t.IsGenericType && !s_NotInGameScene.Contains(t))
                     .OrderBy(t => t.Name, StringComparer.Ordinal))
        {
            GameObject go = Placeholder.Create(t.Name);
            go.transform.SetParent(game, false);
            try { go.AddComponent(t); }
            catch (Exception e) { Debug.LogWarning("[player] screen " + t.Name + " left out: " + e.Message); UnityEngine.Object.Destroy(go); }
        }
    }
}
