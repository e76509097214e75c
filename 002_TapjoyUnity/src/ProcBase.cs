/*
 * Base MonoBehaviour for a proc tagged with a Type. Awake registers input events and then creates
 * a child GameObject. Start passes the UI Root cameras to GameMgr.Input. OnDestroy removes that
 * child and unregisters input. Subclasses override the empty virtual hooks.
 */
using UnityEngine;

public abstract class ProcBase : MonoBehaviour
{
    public enum Type
    {
        Login,
        RaceCreate,
        Game,
        ToolCharacter,
        ToolMap,
        Max
    }

    public Type                 m_Type;
    public GameObject           m_GO;     // 프록에서 사용할 임시 게임 오브젝트

    protected ProcBase(Type type)
    {
        m_Type = type;
    }

    public virtual void Awake()
    {
        RegisterInputEvent();
        // The object name is built from the type, so Type.Game gives "ProcGame".
        m_GO = new GameObject("Proc" + m_Type.ToString());
        m_GO.transform.parent = this.gameObject.transform;
    }

    // Use this for initialization
    public virtual void                 Start()
    {
        GameObject goUIRoot = GameObject.Find("UI Root");
        // When no object named "UI Root" exists, no UI cameras are registered.
        if (goUIRoot)
        {
            GameMgr.Input.RegisterUICameraToEasyTouch(goUIRoot.transform.Find("Camera").gameObject.GetComponents<Camera>());
        }
    }

    public virtual void                 OnDestroy()
    {
        // The child object is destroyed before the input hooks are unregistered.
        GameObject.Destroy(m_GO);
        UnRegisterInputEvent();
    }

    public virtual void				    Update() { }
    public virtual bool					OnEnable() { return true; }
    public virtual bool					OnDisable() { return true; }

    public virtual bool                 Load()
    {
        return true;
    }

    public virtual bool                 LoadComplete()
    {
        return true;
    }

    public virtual void                 RegisterInputEvent()
    {

    }

    public virtual void                 UnRegisterInputEvent()
    {

    }
}
