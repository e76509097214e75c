// The game's helpers for GameObjects: components, activation, layers and colours.
using System.Reflection;
using UnityEngine;

public static class UtilGameObject
{
    /// <summary>The component T of go; it is added when go has none.</summary>
    public static T GetComponentForce<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    /// <summary>Activates or deactivates go; a missing object is skipped.</summary>
    public static void SetActive(GameObject go, bool active)
    {
        if (go == null)
        {
            return;
        }
        if (go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetActive(Component component, bool active)
    {
        if (component == null)
        {
            return;
        }
        SetActive(component.gameObject, active);
    }

    /// <summary>Activates go and every object below it.</summary>
    public static void SetActiveRecursive(GameObject go, bool active)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(active);
        foreach (Transform child in go.transform)
        {
            SetActiveRecursive(child.gameObject, active);
        }
    }

    /// <summary>Puts go (and, with recursive, every object below it) on the named layer.</summary>
    public static void SetLayer(GameObject go, string layerName, bool recursive = false)
    {
        if (go == null)
        {
            return;
        }
        int layer = LayerMask.NameToLayer(layerName);
        if (recursive)
        {
            SetLayerRecursive(go, layer);
        }
        else
        {
            go.layer = layer;
        }
    }

    public static void SetLayerRecursive(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayerRecursive(child.gameObject, layer);
        }
    }

    /// <summary>Gives every renderer below go the mat-cap texture of the character shader.</summary>
    public static void SetMatCapCharacterShader(GameObject go, Texture matCap)
    {
        if (go == null)
        {
            return;
        }
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.materials)
            {
                if (material != null)
                {
                    material.SetTexture("_MatCap", matCap);
                }
            }
        }
    }

    /// <summary>Colours the materials of every mesh renderer below go.</summary>
    public static void SetMeshColor(GameObject go, Color color)
    {
        if (go == null)
        {
            return;
        }
        foreach (MeshRenderer renderer in go.GetComponentsInChildren<MeshRenderer>(true))
        {
            foreach (Material material in renderer.materials)
            {
                if (material != null)
                {
                    material.color = color;
                }
            }
        }
    }

    /// <summary>Colours the materials of every renderer below go.</summary>
    public static void SetColor(GameObject go, Color color)
    {
        if (go == null)
        {
            return;
        }
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material material in renderer.materials)
            {
                if (material != null)
                {
                    material.color = color;
                }
            }
        }
    }

    /// <summary>The first transform named name below parent (depth first), or null.</summary>
    public static Transform FindChildByName(Transform parent, string name)
    {
        if (parent == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>Adds to destination a component of original's type holding the same public field values.</summary>
    public static T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        Component copy = destination.GetComponent(type);
        if (copy == null)
        {
            copy = destination.AddComponent(type);
        }
        for (System.Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                field.SetValue(copy, field.GetValue(original));
            }
        }
        return (T)copy;
    }
}
