/*
 * Drives a two-screen race screen: a select frame with one toggle per race showing any existing
 * character's name and level, and a create panel whose tabs list the selected race's history,
 * creatures, structures and skills from the game tables. Awake finds every widget by hierarchy
 * path, and Open fills m_RaceSlots from GameMgr.Proc's base infos and then selects the race passed
 * in. m_SelectedRaceType and m_RaceSlots are the shared state: together they decide whether Start
 * or Create is shown and whether a start request may be sent. Create asks for a name in a message
 * box and sends it; RecvPcCreate registers the returned character and goes back to the select
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceCreateUI : WrapUIBase
{
    /// <summary>
    /// Layout values in local units used by InitGridPosition: titles stack down from y =
    /// m_TitlePos, each grid sits 54 right and 90 below its title, each slot row takes
    /// m_FrameHeight and a further m_NextTitleGap separates a grid from the next title.
    /// </summary>
    private const float m_FrameHeight = 132;
    private const float m_TitlePos = 170;
    private const float m_TitleGridGapX = 54;
    private const float m_TitleGridGapY = 90;
    private const float m_NextTitleGap = 58;

    /// <summary>
    /// Slots per grid row, used to turn a slot count into rows: 8 slots give ceil(8 / 7) = 2 rows.
    /// </summary>
    private const int m_ColumnLimit = 7;

    /// <summary>
    /// Passed to InfoSlotBase.InitObject, where only StructureInfo changes the icon set; the other
    /// values pick the Creature set.
    /// </summary>
    public enum Category
    {
        AboutRace,
        CreatureInfo,
        StructureInfo,
        SkillInfo,
        Max,
    }

    /// <summary>
    /// Selects which table SetRaceInfo reads: the object table or the skill tables.
    /// </summary>
    public enum SkillInfoType
    {
        Object,
        Skill
    }

    GameObject m_RCUIRoot;
    UISprite m_RCRaceIcon;
    UISprite m_RCRaceMark;
    UILabel m_RCRaceName;
    UILabel m_RCRaceHistory;
    UILabel m_RCRaceFeature;
    /// <summary>
    /// These four arrays are indexed by tab number 0 to eType.Max - 1 and are filled in
    /// InitRaceCreate; a tab without a TabContent node keeps null entries.
    /// </summary>
    GameObject[] m_RCTabSelectImg = new GameObject[(int)ProcRaceCreate.eType.Max];
    GameObject[] m_RCTabContents = new GameObject[(int)ProcRaceCreate.eType.Max];
    /// <summary>
    /// Per tab, the TitleMark transforms in name order; the list stays null for a tab with no
    /// TitleMark1.
    /// </summary>
    List<Transform>[] m_RCTitleTr = new List<Transform>[(int)ProcRaceCreate.eType.Max];
    UIScrollView[] m_RCScrollView = new UIScrollView[(int)ProcRaceCreate.eType.Max];

    /// <summary>
    /// Each pool is built from a pool node, a shared frame template and a grid node in one tab's
    /// scroll view.
    /// </summary>
    GridPool<InfoSlotBase> m_GridPoolUnitHero;
    GridPool<InfoSlotBase> m_GridPoolUnitCommon;

    GridPool<InfoSlotBase> m_GridPoolStructureResource;
    GridPool<InfoSlotBase> m_GridPoolStructureDefence;
    GridPool<InfoSlotBase> m_GridPoolStructureSupport;

    GridPool<InfoSlotBase> m_GridPoolSkillOffence;
    GridPool<InfoSlotBase> m_GridPoolSkillDefence;

    GameObject m_RaceCretePopupUI;
    UILabel m_RaceInfoTitleLabel;
    UISprite m_RaceInfoIcon;
    UILabel m_RaceInfoLabel;
    /// <summary>
    /// NONE means no race is chosen; the value also indexes m_RaceSprite in InitRaceInfo.
    /// </summary>
    RaceType m_SelectedRaceType = RaceType.NONE;
    /// <summary>
    /// Races that already have a character; it decides Start versus Create and is checked by
    /// CanStart.
    /// </summary>
    Dictionary<RaceType, RaceInfo> m_RaceSlots = new Dictionary<RaceType, RaceInfo>();

    // RaceSelectUI
    Transform m_ScreenArea;
    GameObject m_RSFrame;
    /// <summary>
    /// Select-frame arrays indexed by the RaceType value; InitRaceSelect fills indices 1 to MaxRace
    /// - 1 only, so index 0 stays null.
    /// </summary>
    UILabel[] m_RSPcName = new UILabel[(int)RaceType.MaxRace];
    UILabel[] m_RSPcLevel = new UILabel[(int)RaceType.MaxRace];
    UILabel m_ContentLabel;
    UISprite m_ContentRaceIcon;
    GameObject m_RSStartBtn;
    GameObject m_RSCreateBtn;
    UIToggle[] m_RaceButton = new UIToggle[(int)RaceType.MaxRace];
    UISprite[] m_RaceSprite = new UISprite[(int)RaceType.MaxRace];

    //////////////////////////////////////////////////////////////////////////
    ///  Callback
    //////////////////////////////////////////////////////////////////////////

    public void CallbackTestBtn()
    {
        Debug.Log("Callback_SelectBackground");
        // Opens the UI registered as UIRaceIntro.
        GameMgr.UI.Open("UIRaceIntro");
    }

    public void Callback_SelectBackground()
    {
        Debug.Log("Callback_SelectBackground");
        // With NONE selected, hasRace stays false, so the Create button is shown and Start is
        // hidden.
        SelectRaceType(RaceType.NONE);
    }

    public void CallbackClickStartButton()
    {
        Debug.Log("Callback_StartGame");

        // CanStart returns false, after logging, when the selected race has no character, so
        // nothing is sent; the race goes out as a byte.
        if (CanStart((ushort)GetSelectedRaceType()))
        {
            GameMgr.Network.SendAccountPlayRaceSelect(NetType.NT_GAME, (byte)GetSelectedRaceType(), false);
        }
    }

    public void CallbackClickRaceButton(ushort race, UIToggle uiToggle)
    {
        // Returns early when the toggle is being switched off, so only the newly checked race
        // changes the selection.
        if (uiToggle.value == false)
        {
            return;
        }

        Debug.Log("Callback_SelectRaceInSelectUI:" + (RaceType)race);
        SelectRaceType((RaceType)race);
    }

    public void CallbackClickCreateButton()
    {
        // Name-entry box whose OK button routes to MsgBoxCallback_CreateNameOK; DontCloseByBGClick
        // keeps a tap on the background from dismissing it.
        MessageBox.Param param = new MessageBox.InputParam
            (
                UIMgr.GetString("MSG_RACECREATE_CREATENAME_TITLE"),
                UIMgr.GetString("MSG_RACECREATE_CREATENAME_EMPTY"),
                null,
                string.Empty,
                16
            );
        param.DontCloseByBGClick = true;
        param += new MessageBox.ButtonInfo(MsgBoxCallback_CreateNameOK, string.Empty);
        GameMgr.Message.MessageBoxUI(param, false);
    }

    public void Callback_RemoveRaceInSelectUI(ushort race)
    {

    }

    public void CallbackClickHelperButton()
    {
        // Opens the create panel only once a race is selected; SetActiveCreateUI(true) loads that
        // race's info and shows the first tab.
        if (GetSelectedRaceType() != RaceType.NONE)
        {
            SetActiveSelectUI(false);
            SetActiveCreateUI(true);
        }
    }

    // CreateNameOK 
    public void MsgBoxCallback_CreateNameOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        string name = string.Empty;
        object[] param = null;

        // The typed text arrives as a UILabel in the first element of the Override entry; if any
        // part is missing, name stays string.Empty and CheckValidName decides on that.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Override, out param) != false && param[0] != null)
        {
            name = (param[0] as UILabel).text;
        }

        // The race is read when OK is pressed, so it is whatever is selected at that moment.
        byte race = (byte)GetSelectedRaceType();
        if (UIMgr.CheckValidName(GlobalType.NameType.Pc, name))
        {
            // A request is sent only for a name that CheckValidName accepts.
            GameMgr.Network.SendPcCreate(NetType.NT_GAME, race, name);
        }
    }

    public void CallbackClickBackButton()
    {
        Debug.Log("Callback_ReturnBack:");
        // Returns from the create panel to the select frame.
        SetActiveSelectUI(true);
        SetActiveCreateUI(false);
    }

    #region 종족소개 Object Callback

    public void CallbackClickTabButton(int tab)
    {
        // tab is the zero-based index that InitRaceCreate wrote into each TabN button's
        // UI_Data.m_Int32.
        OpenTab(tab);
    }

    public void CallbackObjectTooltip(uint tid, Transform trPos)
    {
        ShowObjectTooltip(tid, trPos);
    }

    public void CallbackSkillTooltip(uint tid, Transform trPos)
    {
        ShowSkillTooltip(tid, trPos);
    }

    public void CallbackCloseSkillTooltip()
    {
        CloseSkillTooltip();
    }

    #endregion

    //////////////////////////////////////////////////////////////////////////
    /// UI
    //////////////////////////////////////////////////////////////////////////
    #region UI
    private void InitRaceCreate()
    {
        //빈 오브젝트가 아니라면 추가해줍니다.
        m_RCUIRoot = m_ScreenArea.transform.Find("RaceCreateUI").gameObject;
        // Widgets are found by hierarchy path under RaceCreateUI; a renamed child makes Find
        // return null and the chained GetComponent throw.
        m_RCRaceIcon = m_RCUIRoot.transform.Find("InfoPanel/RaceTexture").GetComponent<UISprite>();
        m_RCRaceMark = m_RCUIRoot.transform.Find("InfoPanel/RaceTexture/RaceMark").GetComponent<UISprite>();
        m_RCRaceName = m_RCUIRoot.transform.Find("InfoPanel/RaceTexture/RaceNameLabel").GetComponent<UILabel>();

        for (int i = 0; i < (int)ProcRaceCreate.eType.Max; i++)
        {
            // Buttons and contents are named from 1 (Tab1, TabContent1), while the index stored
            // and used in the arrays starts at 0.
            m_RCUIRoot.transform.Find(string.Format("InfoPanel/TabArea/Tab{0}", i + 1)).GetComponent<UI_Data>().m_Int32 = i;
            m_RCTabSelectImg[i] = m_RCUIRoot.transform.Find(string.Format("InfoPanel/TabArea/Tab{0}/SelectImg", i + 1)).gameObject;

            Transform tr = m_RCUIRoot.transform.Find(string.Format("InfoPanel/TabContents/TabContent{0}", i + 1));
            // A missing content node leaves that tab's entries null; OpenTab checks m_RCScrollView
            // for null before using it.
            if (null == tr)
                continue;

            m_RCTabContents[i] = tr.gameObject;
            m_RCScrollView[i] = tr.Find("Scroll View").GetComponent<UIScrollView>();
            // Every content starts hidden; OpenTab later shows exactly one.
            UtilGameObject.SetActive(m_RCTabContents[i], false);

            // Collects TitleMark1, TitleMark2, … until a name is missing: if TitleMark1 and
            // TitleMark2 exist but TitleMark3 does not, the list holds two. Their order must match
            // the pool order given to InitGridPosition.
            int idx = 0;
            Transform titleTr = tr.Find(string.Format("Scroll View/TitleMark{0}", idx + 1));
            while (null != titleTr)
            {
                if (null == m_RCTitleTr[i])
                    m_RCTitleTr[i] = new List<Transform>();

                m_RCTitleTr[i].Add(titleTr);
                ++idx;

                titleTr = tr.Find(string.Format("Scroll View/TitleMark{0}", idx + 1));
            }

        }

        // The history and feature labels are in the AboutRace tab, so that tab's content node must
        // exist.
        m_RCRaceHistory = m_RCTabContents[(int)ProcRaceCreate.eType.AboutRace].transform.Find("Scroll View/HistoryPos/Content").GetComponent<UILabel>();
        m_RCRaceFeature = m_RCTabContents[(int)ProcRaceCreate.eType.AboutRace].transform.Find("Scroll View/FeaturePos/Content").GetComponent<UILabel>();

        // -- Troup, Creature KindHero / KindCommon
        m_GridPoolUnitHero = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.CreatureInfo].transform.Find("Scroll View/HeroPool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/ObjectFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.CreatureInfo].transform.Find("Scroll View/HeroGrid"),
            null);
        // Same layout as the hero pool: the common pool node, the shared ObjectFrame template and
        // the common grid in the creature tab.
        m_GridPoolUnitCommon = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.CreatureInfo].transform.Find("Scroll View/CommonPool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/ObjectFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.CreatureInfo].transform.Find("Scroll View/CommonGrid"),
            null);

        // -- Structure Resource / Defence / Support
        m_GridPoolStructureResource = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/ResourcePool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/ObjectFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/ResourceGrid"),
            null);
        m_GridPoolStructureDefence = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/DefencePool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/ObjectFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/DefenceGrid"),
            null);
        m_GridPoolStructureSupport = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/SupportPool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/ObjectFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.StructureInfo].transform.Find("Scroll View/SupportGrid"),
            null);

        // -- Skill offence/defence
        m_GridPoolSkillOffence = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.SkillInfo].transform.Find("Scroll View/OSkillPool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/SkillFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.SkillInfo].transform.Find("Scroll View/OSkillGrid"),
            null);
        // Both skill pools use the SkillFrame template instead of ObjectFrame.
        m_GridPoolSkillDefence = new GridPool<InfoSlotBase>(
            m_RCTabContents[(int)ProcRaceCreate.eType.SkillInfo].transform.Find("Scroll View/DSkillPool"),
            m_RCUIRoot.transform.Find("InfoPanel/TabContents/SkillFrame"),
            m_RCTabContents[(int)ProcRaceCreate.eType.SkillInfo].transform.Find("Scroll View/DSkillGrid"),
            null);

        m_RaceCretePopupUI = m_ScreenArea.transform.Find("RaceCreatePopupUI").gameObject;

        Transform frame = m_RaceCretePopupUI.transform.Find("Frame");
        m_RaceInfoTitleLabel = frame.Find("TitleLabel").GetComponent<UILabel>();
        m_RaceInfoIcon = frame.Find("RaceInfoIcon").GetComponent<UISprite>();
        m_RaceInfoLabel = frame.Find("RaceInfoLabel").GetComponent<UILabel>();

        // The detail popup starts hidden; SetRaceInfo shows it and CloseSkillTooltip hides it.
        UtilGameObject.SetActive(m_RaceCretePopupUI, false);
    }

    public void InitRaceInfo()
    {
        TableRaceData param = GameMgr.TableRace.Get((uint)m_SelectedRaceType);
        // Without a race table row for the selection, nothing on the panel is refreshed.
        if (param == null)
        {
            return;
        }

        // Comparing a Unity object with false uses its bool conversion, which is false for a
        // missing or destroyed component.
        if (m_RCRaceIcon != false)
        {
            // Copies the atlas and sprite of the select frame's RaceMark for this race, so both
            // screens show the same icon.
            m_RCRaceIcon.atlas = m_RaceSprite[(int)m_SelectedRaceType].atlas;
            m_RCRaceIcon.spriteName = m_RaceSprite[(int)m_SelectedRaceType].spriteName;
        }

        // The sprite name is built from the enum name, so each race needs a RaceMark_<name> sprite
        // in the atlas.
        m_RCRaceMark.spriteName = string.Format("RaceMark_{0}", m_SelectedRaceType.ToString());
        m_RCRaceName.text = UIMgr.GetRaceString(m_SelectedRaceType);
        m_RCRaceHistory.text = UIMgr.GetRaceHistoryString(m_SelectedRaceType);
        m_RCRaceFeature.text = UIMgr.GetRaceFeatureString(m_SelectedRaceType);

        //위치잡아줌.
        InitObjectInfo();
        // Object grids are built and placed first, then skill grids; each call lays out its own
        // tab.
        InitSkillInfo();
    }

    /// <summary>
    /// Stacks each title and its grid down the scroll view. Example: the first title goes to y =
    /// 170 and its grid to (x + 54, 80); with 5 slots (1 row) the next title lands at 170 - (132 +
    /// 58) = -20, and with 9 slots (2 rows) at 170 - (264 + 58) = -152.
    /// </summary>
    private void InitGridPosition(List<Transform> titleTr, GridPool<InfoSlotBase>[] poolArr)
    {
        // If the title count and pool count differ, no title or grid is moved at all.
        if (titleTr.Count != poolArr.Length)
        {
            return;
        }

        Vector3 targetVec = Vector3.zero;
        float adjustY = m_TitlePos;
        for (int i = 0; i < titleTr.Count; ++i)
        {
            targetVec = new Vector3(titleTr[i].localPosition.x, adjustY, titleTr[i].localPosition.z);
            titleTr[i].localPosition = targetVec;

            poolArr[i].GridPos = targetVec + new Vector3(m_TitleGridGapX, -m_TitleGridGapY, 0);

            // Ceiling division kept as a float; an empty pool gives 0 rows, so the next title
            // follows after m_NextTitleGap only.
            float rowCount = Mathf.CeilToInt(poolArr[i].GridCount / (float)m_ColumnLimit);
            adjustY = targetVec.y - (rowCount * m_FrameHeight + m_NextTitleGap);
        }
    }

    private void InitObjectInfo()
    {
        // Each pool is cleared before it is filled again for the current race.
        m_GridPoolUnitHero.ClearGrid(false);
        m_GridPoolUnitCommon.ClearGrid(false);
        m_GridPoolStructureResource.ClearGrid(false);
        m_GridPoolStructureDefence.ClearGrid(false);
        m_GridPoolStructureSupport.ClearGrid(false);

        // Scans the whole object table, keeping rows for the selected race with a nonzero
        // CompleteData; creatures and structures go to their grids, and other types are skipped.
        // Slot order follows the table's enumeration order.
        foreach (KeyValuePair<uint, TableObjectData> kvp in GameMgr.TableObject)
        {
            if (kvp.Value.Race != (int)m_SelectedRaceType)
                continue;

            if (kvp.Value.CompleteData == 0)
                continue;

            if (kvp.Value.Type == (uint)GlobalType.ObjectType.Creature)
            {
                InitCreatureGrid(kvp.Value);
            }
            else if (kvp.Value.Type == (uint)GlobalType.ObjectType.Structure)
            {
                InitStructureGrid(kvp.Value);
            }
        }

        // The arrays must line up with the tab's TitleMark lists: two creature titles for hero and
        // common, and three structure titles for resource, defence and support.
        InitGridPosition(m_RCTitleTr[(int)ProcRaceCreate.eType.CreatureInfo],
            new GridPool<InfoSlotBase>[] { m_GridPoolUnitHero, m_GridPoolUnitCommon });

        InitGridPosition(m_RCTitleTr[(int)ProcRaceCreate.eType.StructureInfo],
            new GridPool<InfoSlotBase>[] { m_GridPoolStructureResource, m_GridPoolStructureDefence, m_GridPoolStructureSupport });
    }

    private void InitCreatureGrid(TableObjectData tbl)
    {
        // Only HERO and COMMON creatures are listed, and for COMMON only rows whose Property is
        // BASE.
        if (tbl.Kind != (uint)GlobalType.CreatureKindType.HERO &&
            tbl.Kind != (uint)GlobalType.CreatureKindType.COMMON)
        {
            return;
        }

        if (tbl.Kind == (uint)GlobalType.CreatureKindType.COMMON &&
            tbl.Property != (byte)GlobalType.UnitPropType.BASE)
        {
            return; // 계열 베이스만
        }

        GridPool<InfoSlotBase> pool = (tbl.Kind == (uint)GlobalType.CreatureKindType.HERO) ? m_GridPoolUnitHero : m_GridPoolUnitCommon;

        InfoSlotBase grid = pool.GetFrameInstance();
        grid.InitObject(Category.CreatureInfo, tbl.TID);

        pool.AddToGrid(grid);
    }

    private void InitStructureGrid(TableObjectData tbl)
    {
        // Category 0 is not shown. Otherwise Category - 1 is the ShopCategory: Recovery goes to
        // the resource pool, Deffence to the defence pool and any other value to support.
        if (tbl.Category == 0)
        {
            return;
        }

        GlobalType.ShopCategory category = (GlobalType.ShopCategory)(tbl.Category - 1);
        GridPool<InfoSlotBase> pool = (category == GlobalType.ShopCategory.Recovery) ? m_GridPoolStructureResource :
                                          (category == GlobalType.ShopCategory.Deffence) ? m_GridPoolStructureDefence : m_GridPoolStructureSupport;

        InfoSlotBase grid = pool.GetFrameInstance();
        grid.InitObject(Category.StructureInfo, tbl.TID);

        pool.AddToGrid(grid);
    }

    private void InitSkillInfo()
    {
        m_GridPoolSkillOffence.ClearGrid(false);
        m_GridPoolSkillDefence.ClearGrid(false);

        // No null check here: the only caller, InitRaceInfo, has already returned when this row is
        // missing.
        TableRaceData param = GameMgr.TableRace.Get((uint)m_SelectedRaceType);

        // SkillTID entries fill the offence grid and DefenceSkillTID entries fill the defence
        // grid, each in list order.
        for (int i = 0; i < param.SkillTID.Count; ++i)
        {
            InfoSlotBase grid = m_GridPoolSkillOffence.GetFrameInstance();
            grid.InitSkill(param.SkillTID[i], m_SelectedRaceType);
            m_GridPoolSkillOffence.AddToGrid(grid);
        }

        for (int i = 0; i < param.DefenceSkillTID.Count; ++i)
        {
            InfoSlotBase grid = m_GridPoolSkillDefence.GetFrameInstance();
            grid.InitSkill(param.DefenceSkillTID[i], m_SelectedRaceType);
            m_GridPoolSkillDefence.AddToGrid(grid);
        }

        InitGridPosition(m_RCTitleTr[(int)ProcRaceCreate.eType.SkillInfo],
            new GridPool<InfoSlotBase>[] { m_GridPoolSkillOffence, m_GridPoolSkillDefence });
    }

    public void OpenTab(int tab)
    {
        GameMgr.Connection.SendWaitAlivePacket(true);
        // Only the chosen tab's content and selection image stay active; all others are hidden.
        for (int i = 0; i < (int)ProcRaceCreate.eType.Max; ++i)
        {
            UtilGameObject.SetActive(m_RCTabContents[i], (i == tab));
            UtilGameObject.SetActive(m_RCTabSelectImg[i], (i == tab));
        }

        if (null != m_RCScrollView[tab])
        {
            // Re-anchors the panel and resets the scroll position, so the tab opens at its start
            // after its grids were placed.
            m_RCScrollView[tab].panel.ResetAndUpdateAnchors();
            m_RCScrollView[tab].ResetPosition();
            m_RCScrollView[tab].UpdatePosition();
        }
    }

    public void ShowObjectTooltip(uint tid, Transform tr = null)
    {
        TableObjectData tableData = GameMgr.TableObject.Get(tid);

        // Unknown TIDs are ignored, and the popup keeps its previous state.
        if (tableData == null)
        {
            return;
        }

        // 정보 세팅
        SetRaceInfo(tid, SkillInfoType.Object);
    }

    public void ShowSkillTooltip(uint tid, Transform tr = null)
    {
        TableSkillData skill = null;
        TableSkillValueData skillValue = null;
        // Looks up level 1 of the skill; both the skill row and its value row are needed for the
        // popup.
        SkillMgr.GetSkillTable((uint)tid, 1, ref skill, ref skillValue);

        if (skill == null || skillValue == null)
        {
            return;
        }

        // 정보 세팅
        SetRaceInfo(tid, SkillInfoType.Skill);
    }

    #region 팝업

    // tid : ObjectTID / 스킬 TID, type : 오브젝트/스킬
    private void SetRaceInfo(uint tID, SkillInfoType type)
    {
        // Fills the popup's title, icon and description from the object table or the skill tables
        // and then shows it; a failed lookup returns before the popup is shown or changed.
        if (type == SkillInfoType.Object)
        {
            TableObjectData tableData = GameMgr.TableObject.Get(tID);

            if (tableData == null)
                return;

            if (m_RaceInfoTitleLabel != false)
            {
                m_RaceInfoTitleLabel.text = UIMgr.GetString(tableData.Name);
            }
            if (m_RaceInfoIcon != false)
            {
                // Structures use the Structure icon set; every other object type uses Creature.
                if (tableData.Type == (uint)GlobalType.ObjectType.Structure)
                    GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Structure, tableData.Icon);
                else
                    GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Creature, tableData.Icon);
            }
            if (m_RaceInfoLabel != false)
            {
                m_RaceInfoLabel.text = UIMgr.GetString(tableData.Tooltip);
            }
        }
        else
        {
            TableSkillData skill = null;
            TableSkillValueData skillValue = null;
            SkillMgr.GetSkillTable((uint)tID, 1, ref skill, ref skillValue);

            if (skill == null || skillValue == null)
                return;

            // Collects value rows in order: the skill's own level-1 row, then a row for each
            // AddSkillTID that exists, then the child skill's row. Each key is the TID plus
            // SkillTableType.Value, and the list is handed to GetSkillTooltipString.
            List<TableSkillValueData> skillData = new List<TableSkillValueData>();
            skillData.Add(skillValue);
            for (int i = 0; i < skill.AddSkillTID.Count; i++)
            {
                skillValue = GameMgr.TableSkillValue.Get(skill.AddSkillTID[i] + (uint)GlobalType.SkillTableType.Value);
                if (skillValue == null)
                    continue;
                skillData.Add(skillValue);
            }
            if (skill.ChildSkillTID != 0)
            {
                skillValue = GameMgr.TableSkillValue.Get(skill.ChildSkillTID + (uint)GlobalType.SkillTableType.Value);
                if (skillValue != null)
                    skillData.Add(skillValue);
            }


            if (m_RaceInfoTitleLabel != false)
            {
                m_RaceInfoTitleLabel.text = UIMgr.GetString(skill.Name);
            }
            if (m_RaceInfoIcon != false)
            {
                // Skill icons use the Creature icon set, as InfoSlotBase.InitSkill does.
                GameMgr.Icon.SetIcon(m_RaceInfoIcon, IconMgr.Type.Creature, skill.Icon);
            }
            if (m_RaceInfoLabel != false)
            {
                m_RaceInfoLabel.text = UIMgr.GetSkillTooltipString(skillData, skill.Tooltip, string.Empty);
            }
        }

        // The popup is shown only after its contents are set.
        UtilGameObject.SetActive(m_RaceCretePopupUI, true);
    }

    public void CloseSkillTooltip()
    {
        // Hides the popup only when it is active.
        if (m_RaceCretePopupUI.activeSelf != false)
        {
            UtilGameObject.SetActive(m_RaceCretePopupUI, false);
        }
    }

    #endregion

    #endregion

    //////////////////////////////////////////////////////////////////////////
    /// RaceCreateBase Impliment
    //////////////////////////////////////////////////////////////////////////
    #region RaceCreateBase Impliment

    // awake
    private void Awake()
    {
        // m_ScreenArea has to be found before the two init methods, because each one looks up its
        // widgets below it.
        m_ProcType = ProcBase.Type.RaceCreate;

        Init("UIRaceCreate");
        m_ScreenArea = m_Transform.transform.Find("ScreenArea");
        // RaceSelect
        InitRaceSelect();
        // RaceCreate
        InitRaceCreate();

        // Localization runs once all widgets exist and covers the whole hierarchy.
        GameMgr.UI.UpdateLocalization(Localization.language, m_Transform.gameObject);
    }

    // open
    public override bool Open(params object[] param)
    {
        // The race to select is required as the first argument; without it Open fails before
        // base.Open runs.
        if (param.GetLength(0) == 0)
            return false;

        if (!base.Open(param))
            return false;

        // Opening always shows the select frame with the create panel hidden.
        SetActiveSelectUI(true);
        SetActiveCreateUI(false);

        // Registers each race whose PcNo is not -1. The IsEmptySlot check skips races already
        // registered by an earlier Open, since RegisterRace uses Dictionary.Add, which throws on a
        // duplicate key.
        foreach (KeyValuePair<RaceType, PcBaseInfo> kvp in GameMgr.Proc.GetPcBaseInfos())
        {
            PcBaseInfo i = kvp.Value;
            if (i._PcNo == -1)
                continue;

            RaceType race = (RaceType)i._Race;
            if (IsEmptySlot(race) == false)
                continue;

            RaceInfo info = new RaceInfo();
            info.PcNo = i._PcNo;
            info.Name = i._Name;
            info.Level = i._LV;
            RegisterRace(race, info);
        }

        // param[0] must hold a boxed RaceType for this cast. Exactly the matching toggle among
        // indices 1 to MaxRace - 1 is checked, and the selection is then set directly.
        RaceType selectedRace = (RaceType)param[0];
        for (int i = 1; i < (int)RaceType.MaxRace; ++i)
        {
            m_RaceButton[i].value = (int)selectedRace == i;
        }
        SelectRaceType(selectedRace);
        return true;
    }

    #endregion

    #region RaceSelect

    private void InitRaceSelect()
    {
        m_RSFrame = m_ScreenArea.transform.Find("RaceSelectFrame").gameObject;

        Transform tabFrame = m_RSFrame.transform.Find("TabFrame");
        // Index 0 is skipped; RaceButton1 onward map to races 1 upward, and each button's
        // UI_Data.m_UInt16 holds its race number.
        for (int i = 1; i < (int)RaceType.MaxRace; ++i)
        {
            Transform child = tabFrame.Find(string.Format("RaceButton{0}", i));
            child.GetComponent<UI_Data>().m_UInt16 = (ushort)i;
            m_RaceButton[i] = child.GetComponent<UIToggle>();

            m_RSPcName[i] = child.Find("Name").GetComponent<UILabel>();
            m_RSPcName[i].text = string.Empty;
            m_RSPcLevel[i] = child.Find("Level").GetComponent<UILabel>();
            m_RSPcLevel[i].text = string.Empty;

            m_RaceSprite[i] = child.Find("RaceMark").GetComponent<UISprite>();
            UISprite switcher = child.Find("Click").GetComponent<UISprite>();

            // Both the mark and the Click sprite get the NPC icon named after the race enum.
            GameMgr.Icon.SetIcon(m_RaceSprite[i], IconMgr.Type.NPC, ((RaceType)i).ToString());
            GameMgr.Icon.SetIcon(switcher, IconMgr.Type.NPC, ((RaceType)i).ToString());
        }

        Transform infoFrame = m_RSFrame.transform.Find("InfoFrame");
        m_ContentLabel = infoFrame.Find("ContentLabel").GetComponent<UILabel>();
        m_ContentRaceIcon = infoFrame.Find("ContentRaceIcon").GetComponent<UISprite>();

        m_RSStartBtn = m_RSFrame.transform.Find("StartButton").gameObject;
        m_RSCreateBtn = m_RSFrame.transform.Find("CreateButton").gameObject;

        // Both buttons stay hidden until CheckActiveStartBtnOrCreateBtn runs for a selection.
        UtilGameObject.SetActive(m_RSStartBtn, false);
        UtilGameObject.SetActive(m_RSCreateBtn, false);
    }

    public void SetRaceInfoLabelText(RaceType type, RaceInfo info)
    {
        // Guards the unfilled slot, such as index 0.
        if (m_RSPcName[(int)type] != false)
        {
            m_RSPcName[(int)type].text = info.Name;
            m_RSPcLevel[(int)type].text = UIMgr.MakeLv(info.Level);
        }
    }

    private void CheckActiveStartBtnOrCreateBtn()
    {
        //Unit이 비었는지 아닌지 확인
        bool hasRace = false;
        // NONE never counts as having a character, so Create is shown for it.
        if (m_SelectedRaceType != RaceType.NONE)
        {
            hasRace = m_RaceSlots.ContainsKey(m_SelectedRaceType);
        }

        UtilGameObject.SetActive(m_RSCreateBtn, !hasRace);
        UtilGameObject.SetActive(m_RSStartBtn, hasRace);

        // 종족의 특징을 표시.
        m_ContentLabel.text = UIMgr.GetRaceFeatureString(m_SelectedRaceType);
        // The label and the race icon are shown only when the race has a non-empty feature text.
        UtilGameObject.SetActive(m_ContentLabel, m_ContentLabel.text.Length > 0);
        m_ContentRaceIcon.spriteName = "RaceMark_" + m_SelectedRaceType.ToString();
        UtilGameObject.SetActive(m_ContentRaceIcon, m_ContentLabel.text.Length > 0);
    }

    public void SetActiveSelectUI(bool active)
    {
        UtilGameObject.SetActive(m_RSFrame, active);
    }

    public void SetActiveCreateUI(bool active)
    {
        UtilGameObject.SetActive(m_RCUIRoot, active);

        // 종족별 특성UI 정보를 초기화시킨다.
        if (active == true)
        {
            // Grids are rebuilt from the tables each time the panel opens, and the first tab is
            // shown.
            InitRaceInfo();
            OpenTab(0);
        }
    }

    public void SelectRaceType(RaceType type)
    {
        // No check is made here; any race value, including NONE, is stored and the buttons are
        // recomputed.
        m_SelectedRaceType = type;
        CheckActiveStartBtnOrCreateBtn();
    }

    public RaceType GetSelectedRaceType()
    {
        return m_SelectedRaceType;
    }

    public bool IsEmptySlot(RaceType type)
    {
        return m_RaceSlots.ContainsKey(type) == false;
    }

    public void RegisterRace(RaceType type, RaceInfo info)
    {
        // Throws on a race already present; each caller shown here checks IsEmptySlot first.
        m_RaceSlots.Add(type, info);

        SetRaceInfoLabelText(type, info);

        CheckActiveStartBtnOrCreateBtn();
    }

    public RaceInfo GetSelectedRaceInfo()
    {
        // Returns null for NONE or for a race with no character.
        if (IsEmptySlot(m_SelectedRaceType))
        {
            return null;
        }
        return m_RaceSlots[m_SelectedRaceType];
    }

    public bool CanStart(ushort race)
    {
        // Each rejection is logged before returning false.
        if (m_RaceSlots.Count <= 0)
        {
            LogMgr.Message("ProcRaceCreate::CanStart()", "m_RaceSlots.Count <= 0");
            return false;
        }

        if (!m_RaceSlots.ContainsKey((RaceType)race))
        {
            LogMgr.Message("ProcRaceCreate::CanStart()", ((RaceType)race).ToString());
            return false;
        }

        return true;
    }

    public void RecvPcCreate(PcBaseInfo pcInfo)
    {
        RaceType type = (RaceType)pcInfo._Race;
        // Only a race without a character is registered and pushed to GameMgr.Proc; an existing
        // slot keeps its earlier info.
        if (IsEmptySlot(type))
        {
            RaceInfo info = new RaceInfo();
            info.PcNo = pcInfo._PcNo;
            info.Name = pcInfo._Name;
            info.Level = pcInfo._LV;
            RegisterRace(type, info);

            // ProcBase의 m_PcBaseInfo는 GameServer에서 날라오는 Exist값에서 넣으니, 계정서버 먼저 처리를 한번 해준다
            GameMgr.Proc.SetPcBaseInfo(pcInfo);
        }

        RaceType race = (RaceType)pcInfo._Race;
        // After creation the new race is selected, the select frame returns with Start shown, and
        // the name box is closed.
        SelectRaceType(race);

        SetActiveSelectUI(true);
        SetActiveCreateUI(false);

        GameMgr.Message.CloseMessageBoxUI();
    }

    public void DeletePc()
    {
        // Removes only the selected race's entry, then recomputes the buttons so Create shows for
        // that race.
        if (m_RaceSlots.ContainsKey(m_SelectedRaceType))
        {
            m_RaceSlots.Remove(m_SelectedRaceType);
        }

        CheckActiveStartBtnOrCreateBtn();
    }

    #endregion

    /// <summary>
    /// Grid slot with one icon, built from the pool's frame template; it records its TID in
    /// UI_Data.m_UInt32.
    /// </summary>
    public class InfoSlotBase : GridFrameBase
    {
        UISprite m_Icon;

        public InfoSlotBase(GameObject root, Transform parent)
            : base(root, parent)
        {
            m_Data = this.m_tr.GetComponent<UI_Data>();
            // The frame must have an Icon child with a UISprite.
            m_Icon = this.m_tr.Find("Icon").GetComponent<UISprite>();
        }

        public void InitObject(Category category, uint tid)
        {
            m_Data.m_UInt32 = tid;

            TableObjectData data = GameMgr.TableObject.Get(tid);

            // The TID comes from a table row found in InitObjectInfo, so this lookup is expected
            // to succeed.
            GameMgr.Icon.SetIcon(m_Icon, (category == Category.StructureInfo) ? IconMgr.Type.Structure : IconMgr.Type.Creature, data.Icon);
        }

        public void InitSkill(uint tid, RaceType race)
        {
            m_Data.m_UInt32 = tid;

			// The skill is looked up directly in the skill table by its TID; the race argument is
			// not used for the lookup.
			TableSkillData skillData = GameMgr.TableSkill.Get(tid);

			GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, skillData.Icon);
        }
    }
}
