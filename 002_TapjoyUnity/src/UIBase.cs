// Base of the game's screens (WrapUIBase derives from it): name, open state and the alpha fade switch.
using UnityEngine;

public class UIBase : MonoBehaviour
{
    [HideInInspector]
    public string m_Name = string.Empty;
    [HideInInspector]
    public Transform m_Transform;
    /// <summary>Screens fade their panel alpha in and out unless a screen turns this off.</summary>
    [HideInInspector]
    public bool m_UseAlphaTween = true;
    /// <summary>A static screen stays in place (it is not one of the loaded pop-ups).</summary>
    protected bool m_bStatic = false;

    bool m_bOpen = false;

    /// <summary>Names the screen (the derived screens register it with UIMgr); it starts closed.</summary>
    public virtual void Init(string name, bool isStatic = false)
    {
        m_Name = name;
        m_bStatic = isStatic;
        m_Transform = transform;
        m_bOpen = false;
    }

    /// <summary>Opens the screen; an open of an open screen runs again, so it shows what the new call hands it.</summary>
    public virtual bool Open(params object[] param)
    {
        m_bOpen = true;
        return true;
    }

    /// <summary>False when the screen is not open.</summary>
    public virtual bool Close()
    {
        if (!m_bOpen)
        {
            return false;
        }
        m_bOpen = false;
        return true;
    }

    public bool IsOpen()
    {
        return m_bOpen;
    }
}
