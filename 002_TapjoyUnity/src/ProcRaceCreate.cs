/*
 * The race-creation screen as a process. The constructor publishes the instance through the static
 * This, and Awake binds the UI manager to the scene's UI Root. Start swaps the title music for
 * intro music and opens either the intro UI, followed shortly by the creation UI, or the creation
 * UI with a race preselected. OnDestroy fades the music and destroys this screen's UI.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// Plain record of one character: its number, name and level.
/// </summary>
public class RaceInfo
{
    // 주의! : 캐릭터는 pcNo 4개 고정이 아님.
    public long PcNo;
    public string Name;
    public byte Level;
}

public class ProcRaceCreate : ProcBase
{
	// The race-create screen's tabs, read by RaceCreateUI under this name (its own Category).
	public enum eType { AboutRace = (int)RaceCreateUI.Category.AboutRace, CreatureInfo = (int)RaceCreateUI.Category.CreatureInfo, StructureInfo = (int)RaceCreateUI.Category.StructureInfo, SkillInfo = (int)RaceCreateUI.Category.SkillInfo, Max = (int)RaceCreateUI.Category.Max }
	/// <summary>
	/// Set by the constructor, so it refers to the most recently created instance.
	/// </summary>
	public static ProcRaceCreate This;

    //UI
    public GameObject m_MainUIRoot;

	private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();

    public ProcRaceCreate()
        : base(Type.RaceCreate)
    {
		This = this;
    }

    #region Unity Function
    public override void Awake()
    {
        base.Awake();
        // Without an object named UI Root in the scene, the UI manager is not rebound and
        // localization is not applied.
        m_MainUIRoot = GameObject.Find("UI Root");
        if (null == m_MainUIRoot)
            return;

        GameMgr.UI.m_UIRoot = m_MainUIRoot.transform.Find("Manager").gameObject;
        GameMgr.UI.m_AnchorScript = GameMgr.UI.m_UIRoot.GetComponent<AnchorScript>();
        GameMgr.UI.UpdateLocalization(Localization.language, GameMgr.UI.m_UIRoot, true);
    }

    public override void Start()
    {
        base.Start();

		GameMgr.Sound.FadeOut(GameMgr.Sound.GetBGMName(SoundMgr.BGMName.Title), 1.2f);
		GameMgr.Sound.PlayBGM(GameMgr.Sound.GetBGMName(SoundMgr.BGMName.Intro), 0.5f);
        UtilUnity.GCForce();

        // On first character creation, the intro UI opens and the creation UI follows 0.2 s later
        // via CoPlayOpen. Otherwise the cached race is preselected, and RACE_NONE falls back to
        // RACE_HUMAN.
        if (GameMgr.Proc.m_TempProcInfo.m_FirstCreatePc)
        {
            GameMgr.UI.Open(UIDefine.UIName.UIRaceIntro);
            StartCoroutine(CoPlayOpen(0.2f));
        }
        else
        {
            RaceType eRaceType = (RaceType)GameMgr.Proc.m_TempProcInfo.m_CachedRaceType;
            if (eRaceType == RaceType.RACE_NONE)
                eRaceType = RaceType.RACE_HUMAN;

            GameMgr.UI.Open(UIDefine.UIName.UIRaceCreate, eRaceType);
        }
    }

    public override bool OnEnable()
    {
        // Entering this screen clears the connection's reconnect flag.
        if (null != GameMgr.Connection)
            GameMgr.Connection.IsReconnect = false;

		return true;
    }

    public override void OnDestroy()
    {
		GameMgr.Sound.FadeOut(GameMgr.Sound.GetBGMName(SoundMgr.BGMName.Intro), 1.2f);
	    GameMgr.UI.Destroy(ProcBase.Type.RaceCreate);
        base.OnDestroy();
    }

    public override void Update()
    {
        base.Update();
    }

    public IEnumerator CoPlayOpen(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameMgr.UI.Open(UIDefine.UIName.UIRaceCreate, RaceType.RACE_HUMAN);
    }
    #endregion
}
