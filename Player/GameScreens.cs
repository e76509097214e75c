// The host's part: the screens the game scene holds under "UI Root/Manager/Game". No prefab file provides them, so
// each screen is a blank placeholder carrying its script, as the scene would; its Awake registers it with UIMgr.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameScreens
{
    /// <summary>
    /// Blank elements given to a screen's empty serialized array of scene objects (tab pages, option pages, the
    /// seven day slots of the attendance screen): at least as many as the scripts index, no more than the data they fill.
    /// </summary>
    public const int ArrayLength = 7;

    /// <summary>Arrays the scene holds at another length than <see cref="ArrayLength"/>: the hero request's reward slots (two normal, one great).</summary>
    static readonly System.Collections.Generic.Dictionary<(Type, string), int> s_Lengths = new System.Collections.Generic.Dictionary<(Type, string), int>
    {
        [(typeof(HeroRequestUI), "m_ItemList")] = Global.g_uHeroRequestNormalRewardCnt + 1,
    };

    /// <summary>Children the scene holds switched off, which the scripts only switch on: the calendar's day templates' stamps.</summary>
    static readonly (Type screen, string path)[] s_Inactive =
    {
        (typeof(EventAttendanceUI), "ScreenArea/Frame/Item/Stamp"), (typeof(EventAttendanceUI), "ScreenArea/Frame/ItemSpecial/Stamp"),
    };

    /// <summary>Screens of other scenes (login, race choice), not part of the game scene.</summary>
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
            go.SetActive(false);                     // wired first, woken after, as a scene load does
            go.transform.SetParent(game, false);
            foreach (var (owner, path) in s_Inactive) if (owner == t) go.transform.Find(path).gameObject.SetActive(false);
            WrapUIBase screen = (WrapUIBase)go.AddComponent(t);
            FillArrays(screen);
            // Woken with the script switched off (Awake registers it, OnEnable waits): a closed screen's OnEnable work
            // (the main screen's money rollers read the PC, which exists only once the village proc has loaded) runs when it opens.
            screen.enabled = false;
            go.SetActive(true);
            // A closed screen is an inactive object (its Open activates it and fades it in; Close fades it out and deactivates it).
            if (!screen.IsOpen()) go.SetActive(false);
            screen.enabled = true;
        }
    }

    /// <summary>
    /// The scene's arrays of objects (tab pages, money frames, slot rows) as blank children: an empty serialized array
    /// gets <see cref="ArrayLength"/> of them, and the empty places of an array the script sized itself are filled.
    /// </summary>
    static void FillArrays(Component c)
    {
        for (Type t = c.GetType(); t != typeof(WrapUIBase); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type e = f.FieldType.IsArray && f.FieldType.GetArrayRank() == 1 ? f.FieldType.GetElementType() : null;
                // scene objects only: arrays of assets (textures) are filled from bundles at run time
                if (e == null || e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e) || e.IsAbstract || f.IsDefined(typeof(HideInInspector), true)) continue;
                Array items = f.GetValue(c) as Array;
                if (items == null || items.Length == 0)
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    items = Array.CreateInstance(e, s_Lengths.TryGetValue((t, f.Name), out int length) ? length : ArrayLength);
                    f.SetValue(c, items);
                }
                for (int i = 0; i < items.Length; i++)
                {
                    if (items.GetValue(i) is UnityEngine.Object o && o != null) continue;
                    GameObject child = Placeholder.Create(f.Name + i);
                    child.transform.SetParent(c.transform, false);
                    items.SetValue(e == typeof(GameObject) ? child : e == typeof(Transform) ? child.transform : (object)child.AddComponent(e), i);
                }
            }
    }
}
