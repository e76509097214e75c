// Stand-in for NGUI's NGUITools / NGUIMath / UICamera / Localization: the helpers, the UI camera's global events and the current language.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Makes a copy of the prefab (or a new empty object) as a child of parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
        if (prefab != null) go.name = prefab.name;
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>The first T on the object or one of its parents (a blank placeholder object is given one if none has it).</summary>
    internal static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T found = FindExistingInParents<T>(go);
        return found != null ? found : go.GetComponent<T>();
    }

    /// <summary>The first T the object or a parent already has, or null.</summary>
    internal static T FindExistingInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T[] comps = t.gameObject.GetComponents<T>();
            if (comps.Length > 0) return comps[0];
        }
        return null;
    }
}

public static class NGUIMath
{
    /// <summary>0xRRGGBBAA to a colour.</summary>
    public static Color HexToColor(uint val)
    {
        return new Color(((val >> 24) & 0xFF) / 255f, ((val >> 16) & 0xFF) / 255f, ((val >> 8) & 0xFF) / 255f, (val & 0xFF) / 255f);
    }

    /// <summary>Width and height spanned by the widgets under t, in t's space (scale of children taken into account).</summary>
    internal static Vector2 CalculateRelativeWidgetSize(Transform t)
    {
        UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>(false);
        if (widgets.Length == 0) return Vector2.zero;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (UIWidget w in widgets)
        {
            Vector3 offset = Vector3.zero;
            Vector3 scale = Vector3.one;
            for (Transform p = w.transform; p != null && p != t; p = p.parent)
            {
                offset = Vector3.Scale(offset, p.localScale) + p.localPosition;
                scale = Vector3.Scale(scale, p.localScale);
            }
            float width = w.width * scale.x, height = w.height * scale.y;
            minX = Mathf.Min(minX, offset.x - width * 0.5f);
            maxX = Mathf.Max(maxX, offset.x + width * 0.5f);
            minY = Mathf.Min(minY, offset.y - height * 0.5f);
            maxY = Mathf.Max(maxY, offset.y + height * 0.5f);
        }
        return new Vector2(maxX - minX, maxY - minY);
    }
}

public class UICamera : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    /// <summary>Raised for every click/tap the UI receives.</summary>
    public static VoidDelegate onClick;
    public static VoidDelegate onDragStart;
    public static BoolDelegate onPress;

    /// <summary>Sends the event (OnClick, OnPress, ...) to the object's scripts, as a touch would.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}

public static class Localization
{
    static string mLanguage = "English";

    /// <summary>Name of the language in use.</summary>
    public static string language
    {
        get { return mLanguage; }
        set { if (!string.IsNullOrEmpty(value)) mLanguage = value; }
    }
}
