// The host's part: the screens the game scene holds under "UI Root/Manager/Game". No prefab file provides them, so
// each screen is a blank placeholder carrying its script, as the scene would; its Awake registers it with UIMgr.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameScreens
{
    /// <summary>Blank elements given to a screen's empty serialized array of scene objects (tabs, slots, pages).</summary>
    public const int ArrayLength = 8;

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
            Component screen = go.AddComponent(t);
            FillArrays(screen);
            go.SetActive(true);
        }
    }

    /// <summary>The scene's arrays of objects (tab pages, slot rows) as blank children; the stand-in leaves them empty.</summary>
    static void FillArrays(Component c)
    {
        for (Type t = c.GetType(); t != typeof(WrapUIBase); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : null;
                if (e == null || !typeof(UnityEngine.Object).IsAssignableFrom(e) || e.IsAbstract) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || f.IsDefined(typeof(HideInInspector), true)) continue;
                if (f.GetValue(c) is Array a && a.Length > 0) continue;
                Array items = Array.CreateInstance(e, ArrayLength);
                for (int i = 0; i < ArrayLength; i++)
                {
                    GameObject child = Placeholder.Create(f.Name + i);
                    child.transform.SetParent(c.transform, false);
                    items.SetValue(e == typeof(GameObject) ? child : e == typeof(Transform) ? child.transform : (object)child.AddComponent(e), i);
                }
                f.SetValue(c, items);
            }
    }
}
