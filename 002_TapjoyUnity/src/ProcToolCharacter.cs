// The character tool's stage (GameMode.ToolCharacter): the game's managers without the network.
using UnityEngine;

/// <summary>
/// Sets up the character tool's stage. Awake fills one field per game manager from the proc's
/// GameObject. SetTargetObject tracks the single object the tool displays, and ClearAllCopiedAssets
/// releases assets left without references once targets are replaced.
/// </summary>
public class ProcToolCharacter : ProcBase
{
    public PcMgr _PcMgr;
    public SkillMgr _SkillMgr;
    public MoneyMgr _MoneyMgr;
    public BuildMgr _BuildMgr;
    public BattleMgr _BattleMgr;
    public GatherMgr _GatherMgr;
    public WorkerMgr _WorkerMgr;
    public GuildMgr _GuildMgr;
    public EventMgr _EventMgr;

    GameObject m_TargetObject;

    public ProcToolCharacter() : base(ProcBase.Type.ToolCharacter)
    {
    }

    public override void Awake()
    {
        // The base Awake runs before the managers are fetched from m_GO.
        base.Awake();
        _PcMgr = UtilGameObject.GetComponentForce<PcMgr>(m_GO);
        _SkillMgr = UtilGameObject.GetComponentForce<SkillMgr>(m_GO);
        _MoneyMgr = UtilGameObject.GetComponentForce<MoneyMgr>(m_GO);
        _BuildMgr = UtilGameObject.GetComponentForce<BuildMgr>(m_GO);
        _BattleMgr = UtilGameObject.GetComponentForce<BattleMgr>(m_GO);
        _GatherMgr = UtilGameObject.GetComponentForce<GatherMgr>(m_GO);
        _WorkerMgr = UtilGameObject.GetComponentForce<WorkerMgr>(m_GO);
        _GuildMgr = UtilGameObject.GetComponentForce<GuildMgr>(m_GO);
        _EventMgr = UtilGameObject.GetComponentForce<EventMgr>(m_GO);
    }

    /// <summary>The object the tool shows; with destroyPrev the previous one is destroyed.</summary>
    public void SetTargetObject(GameObject target, bool destroyPrev)
    {
        // Passing the current target again never destroys it, so re-setting the same object is
        // harmless.
        if (destroyPrev && m_TargetObject != null && m_TargetObject != target)
        {
            Object.Destroy(m_TargetObject);
        }
        // With destroyPrev false, the previous object stays in the scene but is no longer tracked
        // here.
        m_TargetObject = target;
    }

    /// <summary>Unloads the assets the tool copied for its target.</summary>
    public void ClearAllCopiedAssets()
    {
        // Object.Destroy takes effect at the end of the frame, so assets of a target destroyed
        // this frame may still count as used.
        Resources.UnloadUnusedAssets();
    }
}
