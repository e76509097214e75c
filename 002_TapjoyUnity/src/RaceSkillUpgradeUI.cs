/*
 * Runs a window for upgrading race skills with three views: a scrolling list of attack and defence
 * skills, a select view showing the next level's gold, cash and time cost with stat changes, and
 * an info view showing current stats. Open binds the window to a structure, InitData fills the two
 * skill lists sorted by OpenLv, and SetUpgradeUIState switches frames and rebuilds what the new
 * view needs. A row click stores the chosen skill's TID and level in m_SelectSkill, which the
 * select view, the upgrade buttons and every message-box callback read later. Upgrade requests
 * weigh gold on hand, an unfinished structure build and a running job, then send a job update at
 * once or ask through a cash dialog whose callback sends it, sometimes after a coroutine waits for
 * the build to finish. Stat rows read table rows whose IDs are a base TID plus a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RaceSkillUpgradeUI : WrapUIBase
{
	#region Const

	public const int LINE_SLOT_COUNT =  5;

    /// <summary>
    /// Level cap checked against the current level in the list rows and after an instant upgrade; a
    /// skill at or above it is drawn as maxed and its row cannot be selected.
    /// </summary>
    private const int MAX_SKILL_LEVEL = 30;
    /// <summary>
    /// Scale for the object table's AS value: damage rows show Atk * (AS / BASE_AS) and the AS row
    /// shows BASE_AS / AS.
    /// </summary>
    private const float BASE_AS = 120f;
    /// <summary>
    /// Passed as the kind argument every time the RaceSkillUpgrade buff adjusts a gold cost through
    /// GetAffectPcBuffValue.
    /// </summary>
    private const byte PCBUFF_MONEY_KIND = 3;
    /// <summary>
    /// Cash flag sent with the job update on the two instant-upgrade paths, each of which then
    /// starts coRefreshNewLvSkill to wait for the new level.
    /// </summary>
    private const byte CASH_FLAG_INSTANT = 3;
    /// <summary>
    /// Cash flag sent when the player lacks gold and the shortfall is bought with cash as part of
    /// the upgrade request.
    /// </summary>
    private const byte CASH_FLAG_BUY_RESOURCE = 4;
	#endregion

    /// <summary>
    /// Chooses whose value rows a stat slot reads: the skill itself, its first add-skill, its child
    /// skill, or the child's first add-skill. GetSkillTID relies on this declared order, since its
    /// "&gt;= ChildSkill" test makes both ChildSkill and AddChildSkill look up the child skill.
    /// </summary>
    private enum SkillType
    {
        MainSkill,
        AddSkill,
        ChildSkill,
        AddChildSkill,
    }

    /// <summary>
    /// One stat row of a skill: which related skill it reads, which stat icon it shows, in which
    /// view it appears, and whether it reads object level stats instead of skill values.
    /// UpdateFrameSlot builds one per row and SetSkillSlot fills in m_targetTID before the value
    /// strings are built.
    /// </summary>
    private class SkillSlot
    {
        /// <summary>
        /// All shows the row in both views; SetSkillSlot skips Upgrade rows when building the info
        /// view and Info rows when building the upgrade view.
        /// </summary>
        public enum DisplayMode
        {
            All,
            Upgrade,
            Info
        }
 
        public SkillSlot(SkillType type, IconStatKind kind, DisplayMode mode = DisplayMode.All, bool bObject = false)
        {
            m_SkillType = type;
            m_IconKind = kind;
            m_bObject = bObject;
            m_DisplayMode = mode;
        }

        public SkillType m_SkillType { get; private set; }
        public IconStatKind m_IconKind { get; private set; }
        public DisplayMode m_DisplayMode { get; private set; }
        /// <summary>
        /// When true the row reads TableObjectLvStat for the object named by the skill's first
        /// AffectTID, through GetObjectTypeString, instead of skill value rows.
        /// </summary>
        public bool m_bObject { get; private set; }
        /// <summary>
        /// Base skill TID that GetSkillTID and the per-stat cases compute table IDs from; it is the
        /// selected skill in the upgrade view and the clicked skill in the info view.
        /// </summary>
        public uint m_targetTID;
    }

    //====================================================
    public enum UpgradeUIState
    {
        SkillList,
        UpgradeSelect,
        UpgradeInfo,
    };

    /// <summary>
    /// Current view; written only by SetUpgradeUIState.
    /// </summary>
    public UpgradeUIState m_eState;
    /// <summary>
    /// View that Back returns to. Every handler that leaves the list sets it to SkillList, and
    /// Callback_BackButtonClik acts only when it holds that value.
    /// </summary>
    public UpgradeUIState m_ePreveState;
    
    [UnityEngine.SerializeField] GameObject m_ScreenArea;

    /// <summary>
    /// Frame holding the scrolling skill list, shown in the SkillList state.
    /// </summary>
    [UnityEngine.SerializeField] GameObject 	m_UpgradeFrame;
    [UnityEngine.SerializeField] UIScrollView 	m_ScrollView;
    [UnityEngine.SerializeField] UITable 		m_UITable;
    [UnityEngine.SerializeField] GameObject 	m_SkillSlotItemsGrid;
    [UnityEngine.SerializeField] GameObject 	m_SkillSlotItem;
    [UnityEngine.SerializeField] GameObject 	m_SkillPositionLabel;

    /// <summary>
    /// Frame for the UpgradeSelect state with the skill icon, stat delta grid, gold cost, cash
    /// button and upgrade time.
    /// </summary>
    [UnityEngine.SerializeField] GameObject 	m_SelectFrame;
    [UnityEngine.SerializeField] UISprite    	m_SelectSkillImg;
    [UnityEngine.SerializeField] UIGrid			m_UpgradeStatGrid;
    [UnityEngine.SerializeField] GameObject		m_UpgradeMoney;
    [UnityEngine.SerializeField] UISprite		m_UpgradeMoneyIcon;
    [UnityEngine.SerializeField] UILabel		m_UpgradeMoneyLabel;
    [UnityEngine.SerializeField] GameObject		m_CashPosition;
    [UnityEngine.SerializeField] UILabel		m_UpgradeTimeLabel;

    /// <summary>
    /// Frame for the UpgradeInfo state with the skill icon, current stat grid and tooltip.
    /// </summary>
    [UnityEngine.SerializeField] GameObject 	m_InfoFrame;
    [UnityEngine.SerializeField] UISprite		m_InfoSkillImg;
    [UnityEngine.SerializeField] UIGrid			m_InfoStatGrid;
    [UnityEngine.SerializeField] UILabel		m_ToolTipText;

    [UnityEngine.SerializeField] GameObject     m_BackButton;

    [UnityEngine.SerializeField] UILabel		m_TitleText;

    /// <summary>
    /// Hidden template that UIMgr.AddStatSlot clones for every stat row in both grids.
    /// </summary>
    [UnityEngine.SerializeField] GameObject     m_StatSlot;

	/// <summary>
	/// Structure whose ID keys the job-info lookups and whose IsUpgrading state picks the upgrade
	/// path; set in Open and refetched each frame by the build-wait coroutines.
	/// </summary>
	private StructureBase m_StructureRaceSkill;
    /// <summary>
    /// ID given to Open, sent in every job update and used to refetch the structure after its build
    /// is finished with cash.
    /// </summary>
    private ushort m_SelectStructureID = 0;
	/// <summary>
	/// Attack skills of the player's race, filled by InitData and sorted by OpenLv so the list
	/// shows them in unlock order.
	/// </summary>
	private List<TableSkillData> m_RaceAttackSkillTableList = new List<TableSkillData>();
	private List<TableSkillData> m_RaceDefenceSkillTableList = new List<TableSkillData>();

    /// <summary>
    /// Skill picked in the list: _TID is its base TID and _Lv its level at click time, so the next
    /// level's value row is _TID + _Lv + 1 (TID 1000 at level 4 reads row 1005).
    /// </summary>
    private ObjectHeader m_SelectSkill = new ObjectHeader();
	//======================================================

	public void UpdateSelectFrame()
	{
        // Fills the select frame for m_SelectSkill. If the skill row, the current value row or the
        // next value row is missing, it returns before touching the frame. For _TID 1000 and _Lv 4
        // it reads value rows 1004 and 1005, and every cost shown comes from the next row.
        TableSkillData tableSkill = GameMgr.TableSkill.Get(m_SelectSkill._TID);
		if(tableSkill == null)
			return;

        TableSkillValueData tblSkillLv = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv);
		if(tblSkillLv == null)
			return;

        TableSkillValueData tblNextSkillValue = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv + 1);
        if (tblNextSkillValue == null)
            return;

        GameMgr.Icon.SetIcon(m_SelectSkillImg, IconMgr.Type.Creature, tableSkill.Icon);

        // The gold line is hidden when the next level costs no gold; the label is still filled
        // below.
        m_UpgradeMoney.SetActive(tblNextSkillValue.ReqMoney != 0);

        GameMgr.Icon.SetIcon(m_UpgradeMoneyIcon, IconResourceKind.Gold);
        ulong ulGold = tblNextSkillValue.ReqMoney;
		// The buff may lower ulGold in place; its returned flag turns both the gold label and the
		// cash label to the positive color.
		bool bIsParsentGold = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref ulGold);
        m_UpgradeMoneyLabel.text = UIMgr.MakeCommaNum(ulGold);
        PcBuffMgr.SetLabelColorByMoney(ref m_UpgradeMoneyLabel, bIsParsentGold, ulGold, MoneyType.Gold);

        int iUpgradeTime = (int)tblNextSkillValue.UpgradeTime;    // 성장 소요시간
        m_UpgradeTimeLabel.text = UIMgr.SecToTimeText(iUpgradeTime);
        m_UpgradeTimeLabel.color = GlobalValue.LABEL_WHITE;

        // 현금사용량 산정
        ulong[] reqIron = { ulGold, 0, 0 };
        uint uCashAmount = 0;
        uint uMicroCashAmount = 0;
        // Builds the cash price from the buffed gold and the full upgrade time, used as both time
        // fields; GetNeedCashAmount returns the cash and micro-cash amounts shown on the cash
        // button.
        MoneyMgr.ResourceParam resourceParam = new MoneyMgr.ResourceParam()
        {
            Money = new MoneyMgr.MoneyParam(reqIron), 
            Time = new MoneyMgr.TimeParam((uint)iUpgradeTime, (uint)iUpgradeTime)
        };
        GameMgr.Money.GetNeedCashAmount(resourceParam, out uCashAmount, out uMicroCashAmount);
        Color micolor = (bIsParsentGold) ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
        UIMgr.SetCashLabel(m_CashPosition, uCashAmount, uMicroCashAmount, micolor);

        // 스탯 슬롯 대치
        if (m_UpgradeStatGrid.transform.childCount != 0)
        {
            // Old rows are destroyed immediately rather than with Destroy, which waits for the end
            // of the frame, so Reposition below does not lay them out with the new rows.
            List<Transform> lstRemove = m_UpgradeStatGrid.GetChildList();
            for (int i = 0; i < lstRemove.Count; ++i)
            DestroyImmediate(lstRemove[i].gameObject);
            lstRemove.Clear();
        }

        // A uTID of 0 makes SetSkillSlot read m_SelectSkill, show next-level deltas and put rows
        // into the upgrade grid.
        UpdateFrameSlot(tableSkill.TID, 0);

        // The Exp row goes after the skill's stat rows and shows the next level's Exp as a plain
        // value with no delta.
        UIMgr.AddStatSlot(m_StatSlot, IconStatKind.Exp, m_UpgradeStatGrid.transform, UIMgr.GetStatString(tblNextSkillValue.Exp), string.Empty, false, false);

        m_UpgradeStatGrid.Reposition();

		///====================================================
		// 타이틀 이름

        m_TitleText.text = UIMgr.GetString("MSGV_SELECTUI_LVNAME_UPGRADE", m_SelectSkill._Lv + 1, UIMgr.GetString(tableSkill.Name));
	}

	public void UpdateInfoFrame(uint uTID)
	{
        // Fills the info frame for any clicked skill, using the player's current level for uTID
        // rather than m_SelectSkill, so it works for locked or maxed rows too. A missing skill row
        // or current value row returns before anything changes.
        TableSkillData tableSkill = GameMgr.TableSkill.Get(uTID);
		if(tableSkill == null)
			return;

		// 현재 스킬 테이블 레벨
        byte bCurLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, uTID);

        TableSkillValueData tblCurValue = GameMgr.TableSkillValue.Get(uTID + bCurLv);
		if(tblCurValue == null)
			return;

        GameMgr.Icon.SetIcon(m_InfoSkillImg, IconMgr.Type.Creature, tableSkill.Icon);

        // 스탯 슬롯 대치
        if (m_InfoStatGrid.transform.childCount != 0)
        {
            List<Transform> lstRemove = m_InfoStatGrid.GetChildList();
            for (int i = 0; i < lstRemove.Count; ++i)
                DestroyImmediate(lstRemove[i].gameObject);
            lstRemove.Clear();
        }

        // A nonzero uTID routes rows into the info grid, shows current values only and drops rows
        // marked Upgrade.
        UpdateFrameSlot(tableSkill.TID, uTID);

        m_InfoStatGrid.Reposition();

        ///====================================================
        // 타이틀 이름
        m_TitleText.text = UIMgr.MakeLvName(bCurLv, tableSkill.Name, true);

        ///====================================================
        // 툴팁 텍스트.
        m_ToolTipText.text = UIMgr.GetString(tableSkill.Tooltip);
    }

    /// <summary>
    /// Picks the stat rows for a skill by its TID; the order of SetSkillSlot calls is the order of
    /// rows in the grid. A TID matched by no case adds no rows, leaving only the Exp row in the
    /// upgrade view. targetTid is the skill's own TID and uTID passes through unchanged: 0 for the
    /// upgrade view, the skill TID for the info view.
    /// </summary>
    private void UpdateFrameSlot(uint targetTid, uint uTID)
    {
        switch (targetTid)
        {
        case TableSkillData.BUILD_DASH_SKILL:
        case TableSkillData.MOVE_DASH_SKILL:
        case TableSkillData.BUILD_HOLD_SKILL:
        case TableSkillData.TRAIN_RUSH_SKILL:
        case TableSkillData.BUILD_SMOCK_SKILL:
        case TableSkillData.TRAIN_SMOKE_SKILL:
        case TableSkillData.MOVE_DASH_VALHALLA_SKILL:
        case TableSkillData.TRAIN_RUSH_VALHALLA_SKILL:
        case TableSkillData.TRAIN_SMOKE_VALHALLA_SKILL:
        case TableSkillData.TRAIN_TRANSPARENCY_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                break;
            }

        case TableSkillData.CANNON_VOLLEY_SKILL:
        case TableSkillData.CANNON_VOLLEY_VALHALLA_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Attack), uTID);
                break;
            }

        case TableSkillData.WARSHIP_ARMOR_SKILL:
        case TableSkillData.AERIAL_ARMOR_SKILL:
        case TableSkillData.WARSHIP_ARMOR_VALHALLA_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.DamageReduction), uTID);
                break;
            }

        case TableSkillData.IMMORTAL_BREAST_SKILL:
        case TableSkillData.RESUPPLY_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.HealDPS), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                break;
            }

        case TableSkillData.ROCKET_VOLLEY_SKILL:
        case TableSkillData.MASS_PRODUCTION_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.FireCount), uTID);
                SetSkillSlot(new SkillSlot(SkillType.ChildSkill, IconStatKind.AttackByCount), uTID);
                break;
            }

        case TableSkillData.AERIAL_SUPPORT_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AS_Buff), uTID);
                break;
            }
        case TableSkillData.FIRESTORM_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Attack), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddSkill, IconStatKind.ParalysisTime), uTID);
                break;
            }

        case TableSkillData.ANCIENT_PROPHECY_SKILL:
            {
                // The first two rows appear only in the info view and the last two only in the
                // upgrade view, so the two views list different stats for this skill.
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime, SkillSlot.DisplayMode.Info), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.ProtectionHP, SkillSlot.DisplayMode.Info), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.FindTime, SkillSlot.DisplayMode.Upgrade), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.ReviveHP, SkillSlot.DisplayMode.Upgrade), uTID);
                break;
            }
        case TableSkillData.SUMMON_SKELETON_SKILL:
        case TableSkillData.SUMMON_SPIRIT_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.SummonLevel), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.SummonCount), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.HPDecrease_Second), uTID);
                break;
            }

        case TableSkillData.BLOOD_COMMUNION_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.BloodSucking), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                break;
            }

        case TableSkillData.GIANT_STRENGTH_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AS_Buff), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddSkill, IconStatKind.Attack_Buff), uTID);
                break;
            }

        case TableSkillData.PUSAN_STOUT_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.ChildSkill, IconStatKind.Speed_DeBuff), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.DamageIncrease), uTID);
                break;
            }
        case TableSkillData.PHANTOM_SNEAK_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Range_Buff), uTID);
                break;
            }
        case TableSkillData.CARNOTAURO_PRIDE_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AS_DeBuff), uTID);
                break;
            }
        case TableSkillData.AERIAL_PRESSURE_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AffectTime), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Attack_DeBuff), uTID);
                break;
            }
        case TableSkillData.BARRACK_ENHANCE_SKILL:
            {
                // All rows here read object level stats for the object in this skill's first
                // AffectTID, and the DisplayMode split gives HP to both views, DPS only to upgrade
                // and the rest only to info.
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.HP, SkillSlot.DisplayMode.All, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.DPS, SkillSlot.DisplayMode.Upgrade, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Speed, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Range, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Attack, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AS, SkillSlot.DisplayMode.Info, true), uTID);
                break;
            }

        case TableSkillData.NUKE_SKILL:
            {
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.FireCount), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.AttackTotal), uTID);
                // AddChildSkill rows read the child skill's first add-skill; the Empty row adds a
                // slot with empty value strings between the skill rows and the object rows below.
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.SummonCount), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.HPDecrease_Second, SkillSlot.DisplayMode.Info), uTID);
                SetSkillSlot(new SkillSlot(SkillType.MainSkill, IconStatKind.Empty, SkillSlot.DisplayMode.All), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.HP, SkillSlot.DisplayMode.All, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.Speed, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.Range, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.AS, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.Attack, SkillSlot.DisplayMode.Info, true), uTID);
                SetSkillSlot(new SkillSlot(SkillType.AddChildSkill, IconStatKind.DPS, SkillSlot.DisplayMode.Upgrade, true), uTID);
                break;
            }

        }
    }

    /// <summary>
    /// Adds one stat row. With uTID 0 it uses m_SelectSkill's stored level, targets the upgrade
    /// grid and passes the next-level delta; otherwise it asks the player's current level for uTID,
    /// targets the info grid and drops the delta. For example, an info view for TID 2000 skips any
    /// Upgrade-mode row before adding anything.
    /// </summary>
    private void SetSkillSlot(SkillSlot skillSlot, uint uTID)
    {
        byte bCurLv = 0;
        Transform parentSlot;
        uint targetTID = uTID;
        bool percentType = IsPercent(skillSlot.m_IconKind);
        bool bIsSelect = false;

        IconStatKind kind = skillSlot.m_IconKind;

        if (uTID == 0)
        {
            if (skillSlot.m_DisplayMode == SkillSlot.DisplayMode.Info)
            {
                return;
            }
            bCurLv = m_SelectSkill._Lv;
            targetTID = m_SelectSkill._TID;
            parentSlot = m_UpgradeStatGrid.transform;
            bIsSelect = true;
        }
        else
        {
            if (skillSlot.m_DisplayMode == SkillSlot.DisplayMode.Upgrade)
            {
                return;
            }
            bCurLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, uTID);
            parentSlot = m_InfoStatGrid.transform;
        }

        // Must be set before the string builders run, because GetSkillTID and the Firestorm,
        // SummonCount and AttackTotal cases read it.
        skillSlot.m_targetTID = targetTID;

        string strSkillInfo = string.Empty;
        string strNextSkillInfo = string.Empty;

        // An Empty kind skips every table lookup and the row gets two empty strings.
        if (skillSlot.m_IconKind != IconStatKind.Empty)
        {
            if (skillSlot.m_bObject)
            {
                GetObjectTypeString(bCurLv, skillSlot, out strSkillInfo, out strNextSkillInfo);
            }
            else
            {
                GetNormalTypeString(bCurLv, skillSlot, out strSkillInfo, out strNextSkillInfo);

            }
        }

        // The next-value string is only passed in the upgrade view; the last flag tells
        // AddStatSlot which view the row belongs to.
        UIMgr.AddStatSlot(m_StatSlot, kind, parentSlot, strSkillInfo, (bIsSelect) ? strNextSkillInfo : string.Empty, percentType, bIsSelect);
    }

    /// <summary>
    /// Reads skill value rows for the current and next level. The current row is read without a
    /// null check; a missing next row (top level) leaves nextValue empty. Deltas are next minus
    /// current, so AffectTime 10 now and 12 next shows 10 with a delta of 2.
    /// </summary>
    private void GetNormalTypeString(byte bCurLv, SkillSlot slot, out string curValue, out string nextValue)
    {
        uint currSkillTID = 0;
        uint nextSkillTID = 0;

        GetSkillTID(bCurLv, slot, out currSkillTID, out nextSkillTID);

        TableSkillValueData tblCurValue = GameMgr.TableSkillValue.Get(currSkillTID);

        TableSkillValueData tblNextValue = GameMgr.TableSkillValue.Get(nextSkillTID);

        switch (slot.m_IconKind)
        {
        case IconStatKind.ParalysisTime:
        case IconStatKind.AffectTime:
            {
                curValue = UIMgr.GetStatString(tblCurValue.AffectTime);
                nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.AffectTime - tblCurValue.AffectTime) : string.Empty;
                break;
            }

        case IconStatKind.HealDPS:
            {
                // Heal per second: AffectTime / AffectCount gives seconds per tick and Value is
                // healed each tick. With AffectTime 10, AffectCount 5 and Value 30 the tick is 2
                // seconds and the row shows 15.
                float accTime = tblCurValue.AffectTime / tblCurValue.AffectCount;
                int iRegenSec = Mathf.RoundToInt(tblCurValue.Value * (1 / accTime)); 
                curValue = UIMgr.GetStatString(iRegenSec);

                nextValue = string.Empty;
                if (tblNextValue != null)
                {
                    float nextAccTime = tblNextValue.AffectTime / tblNextValue.AffectCount;
                    int iNextRegenSec = Mathf.RoundToInt(tblNextValue.Value * (1 / nextAccTime));
                    nextValue = UIMgr.GetStatString(iNextRegenSec - iRegenSec);
                }
                break;
            }

        case IconStatKind.FireCount:
            {
                curValue = UIMgr.GetStatString(tblCurValue.AffectCount);
                nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.AffectCount - tblCurValue.AffectCount) : string.Empty;
                break;
            }

        case IconStatKind.Attack:
            {
                // Firestorm's Attack row shows total damage, Value times AffectCount: Value 40
                // over 3 hits shows 120.
                if (slot.m_targetTID == TableSkillData.FIRESTORM_SKILL)
                {
                    int iCurTotalPower = Mathf.RoundToInt(tblCurValue.Value * tblCurValue.AffectCount);

                    curValue = UIMgr.GetStatString(iCurTotalPower);

                    nextValue = string.Empty;

                    if (tblNextValue != null)
                    {
                        int iNextTotalPower = Mathf.RoundToInt(tblNextValue.Value * tblNextValue.AffectCount);

                        nextValue = (tblNextValue != null) ? UIMgr.GetStatString(iNextTotalPower - iCurTotalPower) : string.Empty;
                    }
                }
                else
                {
                    curValue = UIMgr.GetStatString(tblCurValue.Value);
                    nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.Value - tblCurValue.Value) : string.Empty;
                }
                break;
            }

        case IconStatKind.SummonCount:
            {
                // For an AddChildSkill row the IDs are recomputed from the main skill, so
                // prevSkillAffectCount is the main skill's row while tblCurValue is still the
                // add-child row. The count is (main AffectCount + 1) * add-child MaxCount:
                // AffectCount 2 and MaxCount 3 give 9.
                if (slot.m_SkillType == SkillType.AddChildSkill)
                {
                    // 사용할 스킬. (유령용)
                    currSkillTID = slot.m_targetTID + bCurLv;
                    nextSkillTID = slot.m_targetTID + bCurLv + 1;

                    TableSkillValueData prevSkillAffectCount = GameMgr.TableSkillValue.Get(currSkillTID);
                    TableSkillValueData nextSkillAffectCount = GameMgr.TableSkillValue.Get(nextSkillTID);
                    int iCurCount = (prevSkillAffectCount.AffectCount + 1) * tblCurValue.MaxCount;
                    curValue = UIMgr.GetStatString(iCurCount);

                    nextValue = string.Empty;

                    if (nextSkillAffectCount != null)
                    {
                        int iNextCount = (nextSkillAffectCount.AffectCount + 1) * tblNextValue.MaxCount;
                        nextValue = UIMgr.GetStatString(iNextCount - iCurCount);

                    }
                }
                else
                {
                    curValue = UIMgr.GetStatString(tblCurValue.MaxCount);
                    nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.MaxCount - tblCurValue.MaxCount) : string.Empty;
                }
                break;
            }

        case IconStatKind.HPDecrease_Second:
            {
                // This stat reads KindValue, not Value.
                curValue = UIMgr.GetStatString(tblCurValue.KindValue);
                nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.KindValue - tblCurValue.KindValue) : string.Empty;
                break;
            }

        case IconStatKind.AttackTotal:
            {
                // Total damage combines two skills at the same level: the child skill's Value per
                // hit times the main skill's AffectCount, so Value 50 over 4 hits shows 200. Only
                // the child's next row is checked for null before the next-level total is
                // computed.
                TableSkillData tableSkill = GameMgr.TableSkill.Get(slot.m_targetTID);
                TableSkillData childSkill = GameMgr.TableSkill.Get(tableSkill.ChildSkillTID);
                childSkill = GameMgr.TableSkill.Get(tableSkill.ChildSkillTID);

                TableSkillValueData tblCurAtkValue = GameMgr.TableSkillValue.Get(tableSkill.ChildSkillTID + bCurLv);
                TableSkillValueData tblNextAtkValue = GameMgr.TableSkillValue.Get(tableSkill.ChildSkillTID + bCurLv + 1);


                int iCurTotalPower = Mathf.RoundToInt(tblCurAtkValue.Value * tblCurValue.AffectCount);
                curValue = UIMgr.GetStatString(iCurTotalPower);

                nextValue = string.Empty;
                
                if (tblNextAtkValue != null)
                {
                    int iNextTotalPower = Mathf.RoundToInt(tblNextAtkValue.Value * tblNextValue.AffectCount);
                    nextValue = UIMgr.GetStatString(iNextTotalPower - iCurTotalPower);
                }

                break;
            }

        // Every other kind shows Value and its next-level change.
        default:
            {
                curValue = UIMgr.GetStatString(tblCurValue.Value);
                nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.Value - tblCurValue.Value) : string.Empty;
                break;
            }


        }
    }

    /// <summary>
    /// Reads object level stat rows whose IDs come from the object branch of GetSkillTID; the
    /// current row is read without a null check and a missing next row leaves nextValue empty.
    /// </summary>
    private void GetObjectTypeString(byte bCurLv, SkillSlot slot, out string curValue, out string nextValue)
    {
        uint currSkillTID = 0;
        uint nextSkillTID = 0;

        GetSkillTID(bCurLv, slot, out currSkillTID, out nextSkillTID);

        TableObjectLvStatData tblCurValue = GameMgr.TableObjectLvStat.Get(currSkillTID);

        TableObjectLvStatData tblNextValue = GameMgr.TableObjectLvStat.Get(nextSkillTID);

        switch (slot.m_IconKind)
        {
        case IconStatKind.HP:
        {
            curValue = UIMgr.GetStatString(tblCurValue.HP);
            nextValue = (tblNextValue != null) ? UIMgr.GetStatString(tblNextValue.HP - tblCurValue.HP) : string.Empty;
            break;
        }

        case IconStatKind.Attack:
        {
            // Damage per second is Atk scaled by AS over BASE_AS: Atk 50 with AS 60 gives 50 * 0.5
            // = 25; the next string is the change from that value.
            float fCurDamage = (tblCurValue.Atk * (tblCurValue.AS / BASE_AS));
            curValue = UIMgr.GetDPSString(fCurDamage);
            nextValue = string.Empty;

            if (tblNextValue != null)
            {
                float fNextDamage = ((tblNextValue.Atk * (tblNextValue.AS / BASE_AS)) - fCurDamage);
                nextValue = (tblNextValue != null) ? UIMgr.GetDPSString(fNextDamage) : string.Empty;
            }
            break;
        }

        case IconStatKind.AS:
        {
            // Attack speed shows BASE_AS / AS, so AS 60 shows 2; unlike the other rows, the next
            // string here is the next level's full value, not a change.
            float fCurAS = BASE_AS / tblCurValue.AS; 
            curValue = UIMgr.GetStatString(fCurAS);
            nextValue = string.Empty;

            if (tblNextValue != null)
            {
                float fNextAS = BASE_AS / tblNextValue.AS;
                nextValue = (tblNextValue != null) ? UIMgr.GetStatString(fNextAS) : string.Empty;
            }
            break;
        }

        case IconStatKind.Speed:
        {
            curValue = UIMgr.GetMoveSpeedString(tblCurValue.Speed);
            nextValue = (tblNextValue != null) ? UIMgr.GetMoveSpeedString(tblNextValue.Speed - tblCurValue.Speed) : string.Empty;
            break;
        }

        case IconStatKind.Range:
        {
            curValue = UIMgr.GetRangeString(tblCurValue.MaxRange);
            nextValue = (tblNextValue != null) ? UIMgr.GetRangeString((tblNextValue.MaxRange - tblCurValue.MaxRange)) : string.Empty;
            break;
        }

        case IconStatKind.DPS:
        {
            float fCurDamage = (tblCurValue.Atk * (tblCurValue.AS / BASE_AS));
            curValue = UIMgr.GetDPSString(fCurDamage);
            nextValue = string.Empty;

            if (tblNextValue != null)
            {
                float fNextDamage = ((tblNextValue.Atk * (tblNextValue.AS / BASE_AS)) - fCurDamage);
                nextValue = (tblNextValue != null) ? UIMgr.GetDPSString(fNextDamage) : string.Empty;
            }
            break;
        }

        // Kinds with no object case get empty strings.
        default:
        {
            curValue = string.Empty;
            nextValue = string.Empty;
            break;
        }
        }
    }

    /// <summary>
    /// Turns a slot into two table IDs. Skill-value rows use the chosen skill's base TID plus the
    /// level; object rows use the TID of the object in that skill's first AffectTID plus the level.
    /// A main skill 1000 at level 2 gives 1002 and 1003. The add-skill, child and add-child lookups
    /// run only for the types that need them.
    /// </summary>
    private void GetSkillTID(byte bCurLv, SkillSlot slot, out uint currSkilltID, out uint nextSkilltID)
    {
        SkillType eSkillType = slot.m_SkillType;

        TableSkillData tableSkill = GameMgr.TableSkill.Get(slot.m_targetTID);

        TableSkillData addSkill = (eSkillType == SkillType.AddSkill) ? GameMgr.TableSkill.Get(tableSkill.AddSkillTID[0]) : null;
        TableSkillData childSkill = (eSkillType >= SkillType.ChildSkill) ? GameMgr.TableSkill.Get(tableSkill.ChildSkillTID) : null;
        TableSkillData addChildSkill = (eSkillType == SkillType.AddChildSkill) ? GameMgr.TableSkill.Get(childSkill.AddSkillTID[0]) : null;

        if (slot.m_bObject == false)
        {
            if (eSkillType == SkillType.MainSkill)
            {
                currSkilltID = slot.m_targetTID + bCurLv;
                nextSkilltID = slot.m_targetTID + bCurLv + 1;
            }
            else if (eSkillType == SkillType.AddSkill)
            {
                currSkilltID = tableSkill.AddSkillTID[0] + bCurLv;
                nextSkilltID = tableSkill.AddSkillTID[0] + bCurLv + 1;
            }
            else if (eSkillType == SkillType.ChildSkill)
            {
                currSkilltID = tableSkill.ChildSkillTID + bCurLv;
                nextSkilltID = tableSkill.ChildSkillTID + bCurLv + 1;
            }
            else
            {
                currSkilltID = childSkill.AddSkillTID[0] + bCurLv;
                nextSkilltID = childSkill.AddSkillTID[0] + bCurLv + 1;
            }
        }
        else
        {
            if (eSkillType == SkillType.MainSkill)
            {
                currSkilltID = GameMgr.TableObject.Get(tableSkill.AffectTID[0]).TID + bCurLv;
                nextSkilltID = GameMgr.TableObject.Get(tableSkill.AffectTID[0]).TID + bCurLv + 1;
            }
            else if (eSkillType == SkillType.AddSkill)
            {
                currSkilltID = GameMgr.TableObject.Get(addSkill.AffectTID[0]).TID + bCurLv;
                nextSkilltID = GameMgr.TableObject.Get(addSkill.AffectTID[0]).TID + bCurLv + 1;
            }
            else if (eSkillType == SkillType.ChildSkill)
            {
                currSkilltID = GameMgr.TableObject.Get(childSkill.AffectTID[0]).TID + bCurLv;
                nextSkilltID = GameMgr.TableObject.Get(childSkill.AffectTID[0]).TID + bCurLv + 1;
            }
            else
            {
                currSkilltID = GameMgr.TableObject.Get(addChildSkill.AffectTID[0]).TID + bCurLv;
                nextSkilltID = GameMgr.TableObject.Get(addChildSkill.AffectTID[0]).TID + bCurLv + 1;
            }
        }
    }

    /// <summary>
    /// Kinds listed here are flagged to AddStatSlot as percentage stats; every other kind is passed
    /// as false.
    /// </summary>
    private bool IsPercent(IconStatKind kind)
    {
        if (kind == IconStatKind.DamageReduction ||
            kind == IconStatKind.AS_Buff ||
            kind == IconStatKind.HPDecrease_Second ||
            kind == IconStatKind.BloodSucking ||
            kind == IconStatKind.Attack_Buff ||
            kind == IconStatKind.Speed_DeBuff ||
            kind == IconStatKind.DamageIncrease ||
            kind == IconStatKind.Range_Buff ||
            kind == IconStatKind.Attack_DeBuff ||
            kind == IconStatKind.AS_DeBuff)
        {
            return true;
        }

        return false;
    }
    
    //====================================================

    public void SetLabel(Transform parents, string stirngKey)
    {
        // Clones the hidden section-label template under parents, resets its local transform,
        // localizes the key and names the clone after the parent's child count once added, so the
        // first child is named "1".
        GameObject go = UnityEngine.Object.Instantiate(m_SkillPositionLabel) as GameObject;
        if(go == null)
            return;
        
        go.transform.parent = parents;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.GetComponent<UILabel>().text = UIMgr.GetString(stirngKey);
        
        go.SetActive(true);
        go.name = parents.childCount.ToString();
    }

    public void SetSkillSlot(Transform parents, List<TableSkillData> dataList)
    {
        // Builds one grid of skill rows under parents. Each row's UI_Data holds the skill TID on
        // both the row and its InfoButton, and the row's m_Bool is set true only when it can be
        // upgraded now, which Callback_SkillUpgradeClick requires.
        GameObject go = UnityEngine.Object.Instantiate(m_SkillSlotItemsGrid) as GameObject;
        if(go == null)
            return;

        go.transform.parent = parents;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        go.name = parents.childCount.ToString();

		// 현재 건설 상태.
		JobInfo jobInfo = null;
		// A row whose TID matches the structure's running job is marked as upgrading instead of
		// being selectable.
		GameMgr.PcOwn.GetStructureJobInfo(m_StructureRaceSkill.m_Info._ID, out jobInfo);

        for(int i = 0; i < dataList.Count; ++i)
        {
            TableSkillData table = dataList[i];
            if(table == null)
                continue;

            byte bCurLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, table.TID);
            // A missing next value row means the skill has no further level and the row shows the
            // max-level text.
            TableSkillValueData tblNextValue = GameMgr.TableSkillValue.Get(table.TID + bCurLv + 1);

            // Row names use the index within this list, so the attack and defence grids both start
            // at "Scroll Item 0".
            GameObject item = Instantiate(m_SkillSlotItem) as GameObject;
            item.name = "Scroll Item " + i;

            item.transform.parent = go.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            // 아이콘.
            UISprite sprIcon = item.transform.Find("Icon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(sprIcon, IconMgr.Type.Creature, table.Icon);

            // 타이틀.
            Transform trmInfo = item.transform.Find("InfoButton");
            var uiData = trmInfo.GetComponent<UI_Data>();
            uiData.m_UInt32 = table.TID;

			//=============================
			item.GetComponent<UI_Data>().m_UInt32 = table.TID;
			item.GetComponent<UI_Data>().m_Bool = false;

            // Every row starts grey and disabled; only the upgradable branch below flips it to
            // enabled.
            sprIcon.GrayScale(true);

            Transform enableFrame = item.transform.Find("Enable");
            Transform disableFrame = item.transform.Find("Disable");
            enableFrame.gameObject.SetActive(false);
            disableFrame.gameObject.SetActive(true);

            // The first matching case wins: no next level, job in progress, level cap, unlock
            // requirements met, otherwise locked.
            if (tblNextValue == null)
            {
                disableFrame.Find("DescText").GetComponent<UILabel>().text = UIMgr.GetString("&(UI_BTN_LABEL_MAXLEVEL)");
            }
            else if(jobInfo != null && jobInfo.m_StructureJob._Tid == uiData.m_UInt32)
            {
                disableFrame.Find("DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSG_BOX_TITLE_UPGRADING");
            }
            else if (bCurLv >= MAX_SKILL_LEVEL)
            {
                disableFrame.Find("DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSG_UPGRADE_MAXLEVEL");
            }
            else if (GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) >= table.OpenLv 
                && GameMgr.PcOwn.GetStructureLevel(StructureKind.RaceSkill) >= tblNextValue.UpgradeLimitLv)
            {
                // Reached only when the town hall level is at least the skill's OpenLv and the
                // race skill structure is at least the next row's UpgradeLimitLv.
                sprIcon.GrayScale(false);
                enableFrame.gameObject.SetActive(true);
                disableFrame.gameObject.SetActive(false);

                int iSec = (int)tblNextValue.UpgradeTime;
                Color color = GlobalValue.LABEL_WHITE;
                UILabel lblTime = enableFrame.Find("TimeText").GetComponent<UILabel>();
                lblTime.text = UIMgr.SecToTimeText(iSec);
                lblTime.color = color;

                ulong ulGold = tblNextValue.ReqMoney;
                bool bIsParsentGold = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref ulGold);
                // A zero flag means enough gold, tinted positive when the buff applied; a
                // shortfall paints the cost red but the row stays selectable, leaving the cash
                // paths to cover it.
                if(GameMgr.Money.IsHavingEnoughMoney(ulGold) == 0)
                {
                    color = bIsParsentGold ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
                }
                else
                {
                    color = GlobalValue.LABEL_RED;
                }
                UILabel lblGold = enableFrame.Find("GoldText").GetComponent<UILabel>();
                lblGold.text = UIMgr.MakeCommaNum(ulGold);
                lblGold.color = color;

                UISprite sprGold = enableFrame.Find("GoldIcon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(sprGold, IconResourceKind.Gold);
				item.GetComponent<UI_Data>().m_Bool = true;
            }
            else
            {
                // Locked row: names the structure that blocks it and its required level, checking
                // the town hall first and the race skill structure second.
                RaceType race =  GameMgr.PcOwn.Race;
                string strObjTblKey = string.Empty;
                byte bCashLevel = 0;
			
                if(GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) < table.OpenLv)
                {
                    // The race name in upper case is inserted into the localization key for that
                    // race's structure name.
                    strObjTblKey = UIMgr.GetString(string.Format("&(OBJTBL_NAME_STRUCTURE_{0}TOWNHALL)", race.ToString().ToUpper()));
                    bCashLevel = table.OpenLv;
                }
                else
                {
                    strObjTblKey = UIMgr.GetString(string.Format("&(OBJTBL_NAME_STRUCTURE_{0}RACESKILL)", race.ToString().ToUpper()));
                    bCashLevel = tblNextValue.UpgradeLimitLv;
                }

                if(strObjTblKey != string.Empty)
                {
                    disableFrame.Find("DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", bCashLevel, strObjTblKey);
                }
            }

            // 스킬 이름.
            item.transform.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(table.Name);

            item.SetActive(true);
        }

        // Lays the new rows out once all are added.
        go.GetComponent<UIGrid>().Reposition();
    }

    //======================================================
    private void Awake()
    {
        // Registers the window, shows the cash button only when m_UseCashBtn allows it, and hides
        // every template so only clones appear.
        Init("UIRaceSkillUpgrade"); 

		Transform cashTrm = m_SelectFrame.transform.Find("CashButton");
		UtilGameObject.SetActive(cashTrm.gameObject, GameMgr.Proc.m_UseCashBtn);
        
        m_SelectFrame.SetActive(false);
		m_SkillSlotItem.SetActive(false);
        m_InfoFrame.SetActive(false);

        m_StatSlot.SetActive(false);
		m_SkillPositionLabel.SetActive(false);
		
		m_SkillSlotItemsGrid.SetActive(false);
    }

    public override void InitData()
	{
		// Builds both skill lists from the race table, skipping IDs with no skill row; List.Sort
		// is not stable, so skills with equal OpenLv keep no fixed order.
		base.InitData();
		
        TableRaceData table = GameMgr.TableRace.Get((uint)GameMgr.PcOwn.Race);
		if(table == null)
			return;
		
		for (int i = 0; i < table.SkillTID.Count; ++i)
		{
            TableSkillData skillTable = GameMgr.TableSkill.Get(table.SkillTID[i]);
            if(skillTable == null)
                continue;

            m_RaceAttackSkillTableList.Add(skillTable);
		}
        m_RaceAttackSkillTableList.Sort((TableSkillData o1, TableSkillData o2) => 
        {
            return o1.OpenLv.CompareTo(o2.OpenLv); 
        }); 

        for (int i = 0; i < table.DefenceSkillTID.Count; ++i)
        {
            TableSkillData skillTable = GameMgr.TableSkill.Get(table.DefenceSkillTID[i]);
            if(skillTable == null)
                continue;

            m_RaceDefenceSkillTableList.Add(skillTable);
        }
        m_RaceDefenceSkillTableList.Sort((TableSkillData o1, TableSkillData o2) => 
        {
            return o1.OpenLv.CompareTo(o2.OpenLv); 
        }); 
	}

    //====================================================
    public void Open(ushort uStructureID)
    {
        // The window is opened before the structure lookup; if the lookup fails the error is
        // logged and the view is left as it was.
        GameMgr.UI.Open(m_Name);

        m_SelectStructureID = uStructureID;

        if (!GameMgr.PcOwn.GetStructure(uStructureID, out m_StructureRaceSkill))
        {
            LogMgr.Error("RaceSkillUpgradeUI+Open()", "Fail : " + uStructureID);
            return;
        }

        m_BackButton.SetActive(false);
        SetUpgradeUIState(UpgradeUIState.SkillList);
    }

	public override bool Close()
	{
		// The last object selection is restored only when the base close succeeds.
		if(base.Close() == false)
			return false;

		GameMgr.ObjectSelector.LastSelect();
		return true;
	}

    public void SetUpgradeUIState(UpgradeUIState eState)
    {
        // Shows exactly one of the three frames, with the back button only outside the list.
        // SkillList rebuilds the list and UpgradeSelect rebuilds the select frame; UpgradeInfo
        // fills nothing, so Callback_InfoClick calls UpdateInfoFrame right after switching.
        m_eState = eState;

        switch (m_eState)
        {
        case UpgradeUIState.SkillList:
            {
                m_UpgradeFrame.SetActive(true);
                m_SelectFrame.SetActive(false);

                m_InfoFrame.SetActive(false);

                m_BackButton.SetActive(false);

                UpdateSkillList();

                break;
            }
        case UpgradeUIState.UpgradeSelect:
            {
                m_SelectFrame.SetActive(true);
                m_UpgradeFrame.SetActive(false);

                m_InfoFrame.SetActive(false);

                m_BackButton.SetActive(true);

                UpdateSelectFrame();
                break;
            }

        case UpgradeUIState.UpgradeInfo:
            {
                m_InfoFrame.SetActive(true);

                m_SelectFrame.SetActive(false);
                m_UpgradeFrame.SetActive(false);

                m_BackButton.SetActive(true);
                break;
            }

        }
    }
	
	/// <summary>
	/// Rebuilds the whole list: clears old content, adds the attack label and grid, then the
	/// defence label and grid, then lays out and scrolls to the top. The title shows, in order of
	/// precedence, that the structure is being built, that a job is running, or the default title.
	/// </summary>
	public void UpdateSkillList()
    {
		// 현재 건설 상태.
		JobInfo jobInfo = null;
		GameMgr.PcOwn.GetStructureJobInfo(m_StructureRaceSkill.m_Info._ID, out jobInfo);
		
        // Race Skill Scroll Remove.
        if (m_UITable.transform.childCount != 0)
        {
            // Rows are destroyed immediately so the table does not lay out stale rows with the new
            // ones.
            List<Transform> lstRemove = m_UITable.GetChildList();

            for (int i = 0; i < lstRemove.Count; ++i )
                DestroyImmediate(lstRemove[i].gameObject);

            lstRemove.Clear();
        }

        //////////////////////////////////////////////
        // 공격.

        SetLabel(m_UITable.transform, "&(COMMON_OFFENCESKILL)");
        SetSkillSlot(m_UITable.transform, m_RaceAttackSkillTableList);

        //////////////////////////////////////////////
        // 방어.

        SetLabel(m_UITable.transform, "&(COMMON_DEFENCESKILL)");
        SetSkillSlot(m_UITable.transform, m_RaceDefenceSkillTableList);

        m_UITable.Reposition();

        // Refreshing the panel after Reposition lets ResetPosition use the new content bounds.
        m_ScrollView.GetComponent<UIPanel>().Refresh();
        m_ScrollView.ResetPosition();

		if(m_StructureRaceSkill.IsUpgrading())
		{
			m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_BUILDING");
		}
		else if (jobInfo != null)
		{
			m_TitleText.text = UIMgr.GetString("MSG_BOX_TITLE_UPGRADING");
		}
		else
		{
			m_TitleText.text = UIMgr.GetString("MSG_CREATUREUPGRADE_TITLE");
		}
    }

    //====================================================

    public void Callback_Close()
    {
        Close();
    }

    public void Callback_BackButtonClik()
    {
        // Back acts only when the previous view is the list, which every forward handler sets.
        if (m_ePreveState == UpgradeUIState.SkillList)
        {
            SetUpgradeUIState(UpgradeUIState.SkillList);
        }
    }

    public void Callback_SkillUpgradeClick(GameObject kGameObject)
    {
        UI_Data ui_Data = kGameObject.GetComponent<UI_Data>();
		// Rows with m_Bool false (maxed, in progress or locked) ignore the click.
		if (ui_Data == null || !ui_Data.m_Bool)
			return;

        m_SelectSkill._TID = ui_Data.m_UInt32;
        // The level is read once here; coRefreshNewLvSkill bumps it after an instant upgrade so
        // the select view stays current.
        m_SelectSkill._Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, ui_Data.m_UInt32);


        m_ePreveState = UpgradeUIState.SkillList;
        SetUpgradeUIState(UpgradeUIState.UpgradeSelect);
    }

    public void Callback_InfoClick(GameObject kGameObject)
    {
        UI_Data ui_Data = kGameObject.GetComponent<UI_Data>();
        // Info works for any row, with no m_Bool check, and the frame is filled after the state
        // switch shows it.
        if (ui_Data == null)
            return;

        m_ePreveState = UpgradeUIState.SkillList;
        SetUpgradeUIState(UpgradeUIState.UpgradeInfo);
        UpdateInfoFrame(ui_Data.m_UInt32);
    }

    public void Callback_UpgradeClick()
    {
		// Gold upgrade flow. First it works out the cash needed to finish either the structure's
		// build or its running job, then prices the next level with the buff. With enough gold it
		// either asks to finish the build or job first, or sends the upgrade and closes; without
		// it, a full vault shows the bank message and otherwise a buy-with-cash dialog opens.
		bool bCostructing = false;
		bool bUpgrading = false;

		uint conReqMoney = 0;
		uint conReqTime = 0;

		uint upReqMoney = 0;
		uint upReqTime = 0;

		JobInfo jobInfo = null;
        if (m_StructureRaceSkill.IsUpgrading())
        {
            GameMgr.Money.GetNeedCashAmountTime(m_StructureRaceSkill.m_StructureInfo._BuildRemainSec,m_StructureRaceSkill.m_TableNextLvStat.BuildTime, out conReqMoney, out conReqTime);
			bCostructing = true;
        }
        else if(GameMgr.PcOwn.GetStructureJobInfo(m_StructureRaceSkill.m_Info._ID, out jobInfo))
        {
            // The running job's skill level plus one selects that job's next value row, whose full
            // UpgradeTime prices finishing the job: job TID 1000 at level 3 reads row 1004.
            int iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, jobInfo.m_StructureJob._Tid) + 1;
            TableSkillValueData tblSkillNextLv = GameMgr.TableSkillValue.Get((uint)((ulong)jobInfo.m_StructureJob._Tid + (uint)iLv));
            
			GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, tblSkillNextLv.UpgradeTime , out upReqMoney, out upReqTime);
			bUpgrading = true;
        }


		// A missing next row for the selected skill returns without any message.
		TableSkillValueData tblSkillNextLv2 = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv + 1);
		if(tblSkillNextLv2 == null)
			return;

        ulong needMoney = tblSkillNextLv2.ReqMoney;
		GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref needMoney);
        MoneyMgr.FailedReasonFlag flag = GameMgr.Money.IsHavingEnoughMoney(needMoney);
        if(flag == MoneyMgr.FailedReasonFlag.None)
        {
			if(bCostructing)
			{
				MessageBox.Param param = new MessageBox.CashParam(
					"MSG_BOX_TITLE_BUILDING", 
					UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_UPGRADE", UIMgr.GetString("&(UI_Building)")), 
					conReqMoney, 
					conReqTime, 
					MsgCB_UpgradeClickConstructOK, 
					null, 
					null, 
					true);
				GameMgr.Message.MessageBoxUI(param, false, true);
			}
			else if(bUpgrading)
			{
				MessageBox.Param param = new MessageBox.CashParam(
					"MSG_BOX_TITLE_UPGRADING", 
					UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_UPGRADE", UIMgr.GetString("&(UI_WORD_UPGRADE)")), 
					upReqMoney, 
					upReqTime, 
					MsgCB_UpgradeClickUpgradeOK, 
					null, 
					null, 
					true);
				GameMgr.Message.MessageBoxUI(param, false, true);
			}
			else
			{
				long useMoney = (long)needMoney;
				// Reports the spent gold as a negative amount before the request is sent.
				GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.Gold, -useMoney, IMoneyGetUseReasonString.SkillUpgrade);
				
				// Plain gold upgrade with CashFlag.None, asking for level _Lv + 1.
				GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (ushort)(m_SelectSkill._Lv+1), (byte)CashFlag.None, 0);
				GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);
				Close();				
			}
        }
        else if(BitMask.IsSet<MoneyMgr.FailedReasonFlag>(flag, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {
            // 금고 공간 부족.
            MessageBox.Param param = new MessageBox.Param(
                "MSG_BOX_TITLE_NEEDMOREBANK",
                "MSG_BOX_CONTENTS_NEEDMOREBANK",
                null, 
                MessageBox.MsgBoxStyle.Default, false);
            // The MoneyLimit flag shows the vault message and nothing is sent.
            GameMgr.Message.MessageBoxUI(param, false, true);
        }
        else if(bCostructing)
        {
            MessageBox.Param param = new MessageBox.CashParam(
                "MSG_BOX_TITLE_BUILDING", 
				UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_BUY", UIMgr.GetString("&(UI_Building)")), 
                IconResourceKind.Gold, 
                MsgCB_UpgradeClickConstructOK, 
                null, 
                null,
                conReqMoney, 
                conReqTime);
            GameMgr.Message.MessageBoxUI(param, false, true);
        }
        else if(bUpgrading)
        {
            MessageBox.Param param = new MessageBox.CashParam(
                "MSG_BOX_TITLE_UPGRADING",
                UIMgr.GetString("MSG_BOX_CONTENTS_UPGRADING_AND_BUY", UIMgr.GetString("&(UI_WORD_UPGRADE)")), 
                IconResourceKind.Gold, 
                MsgCB_UpgradeClickUpgradeOK, 
                null, 
                null,
                upReqMoney, 
                upReqTime);
            GameMgr.Message.MessageBoxUI(param, false, true);
        }
        else
        {
            // No build or job to finish, so the dialog only buys the missing gold and its callback
            // sends with the buy-resource flag.
            MessageBox.Param param = new MessageBox.CashParam(
                "MSG_MSGBOX_BUY_RESOURCE",
                "MSG_BOX_CONTENTS_BUY_RESOURCE",
                IconResourceKind.Gold, 
                MsgCB_UpgradeClickOK, 
                null, 
                null,
                0u, 
                0u);
            GameMgr.Message.MessageBoxUI(param, false, true);
        }
    }

    public void MsgCB_UpgradeClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Reads the dialog's button parameters: index 0 as required money and index 1 as the cash
        // amount; with no parameters both stay 0. Only the cash amount decides the path.
        uint uRequireMoney = 0;
        uint uCashAmount = 0;
        object[] param;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            if (param[0] != null)
                uRequireMoney = System.Convert.ToUInt32(param[0]);
            if (param[1] != null)
                uCashAmount = System.Convert.ToUInt32(param[1]);
        }

        if(GameMgr.Money.IsHavingEnoughCash(uCashAmount))
        {
            // Enough cash finishes the build in the coroutine; otherwise the cash shop opens and
            // the window closes.
            StartCoroutine(CoUpgradeClickConstructOK());
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
            Close();
        }
    }

    private IEnumerator CoUpgradeClickConstructOK()
    {
        // Finishes the build, then polls every frame, refetching the structure, until it exists
        // and is no longer upgrading; only then is the upgrade sent, so the request never overlaps
        // the build.
        m_StructureRaceSkill.SetBuildTime(0, false, true, true);

        while(GameMgr.PcOwn.GetStructure(m_SelectStructureID, out m_StructureRaceSkill) == false
            || m_StructureRaceSkill.IsUpgrading() == true)
        {
            yield return null;
        }

        
		TableSkillValueData tblNextSkillValue = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv + 1);
		if(tblNextSkillValue == null)
            yield break;

        byte bCashFlag = (byte)CashFlag.None;
        ulong uGold = tblNextSkillValue.ReqMoney;
		GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref uGold);
        // Gold is checked again after the wait, and a shortfall switches the request to the
        // buy-resource flag.
        if (GameMgr.Money.IsHavingEnoughMoney(uGold) != MoneyMgr.FailedReasonFlag.None)
        {
			bCashFlag = CASH_FLAG_BUY_RESOURCE;
        }

		GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (ushort)(m_SelectSkill._Lv+1), bCashFlag, 0);
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);
		Close();
    }

    public void MsgCB_UpgradeClickUpgradeOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Finishing a running job is applied locally by zeroing its remaining seconds, and the new
        // upgrade is sent at once with no wait, unlike the build path. The window closes after the
        // send or after opening the cash shop; a missing next row returns before the close.
        uint uRequireMoney = 0;
        uint uCashAmount = 0;
        object[] param;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            if (param[0] != null)
                uRequireMoney = System.Convert.ToUInt32(param[0]);
            if (param[1] != null)
                uCashAmount = System.Convert.ToUInt32(param[1]);
        }

        if(GameMgr.Money.IsHavingEnoughCash(uCashAmount))
        {
			JobInfo jobInfo = null;
			if(GameMgr.PcOwn.GetStructureJobInfo(m_StructureRaceSkill.m_Info._ID, out jobInfo))
            {
				jobInfo.m_StructureJob._RemainSec = 0;
				m_StructureRaceSkill.SetStructureJobUpdateTime(jobInfo.m_StructureJob, CashUseFlag.Upgrade);
            }

            TableSkillValueData tblNextSkillValue = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv + 1);
            if (tblNextSkillValue == null)
                return;

			byte bCashFlag = (byte)CashFlag.None;
			ulong uGold = tblNextSkillValue.ReqMoney;
			GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref uGold);
			// A gold shortfall switches the request to the buy-resource flag, as in the build
			// path.
			if (GameMgr.Money.IsHavingEnoughMoney(uGold) != MoneyMgr.FailedReasonFlag.None)
			{
				bCashFlag = CASH_FLAG_BUY_RESOURCE;
			}

			GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (ushort)(m_SelectSkill._Lv+1), bCashFlag, 0);
			GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);        
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }

        Close();
    }

    public void MsgCB_UpgradeClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Callback of the buy-resource dialog: with enough cash it sends the upgrade with the
        // buy-resource flag, otherwise it opens the cash shop; the window closes either way.
        uint uRequireMoney = 0;
        uint uCashAmount = 0;
        object[] param;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            if (param[0] != null)
                uRequireMoney = System.Convert.ToUInt32(param[0]);
            if (param[1] != null)
                uCashAmount = System.Convert.ToUInt32(param[1]);
        }

        if(GameMgr.Money.IsHavingEnoughCash(uCashAmount))
        {

            GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (byte)(m_SelectSkill._Lv + 1), CASH_FLAG_BUY_RESOURCE, 0);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
        Close();
    }

	public void Callback_CashUpgradeClick()
	{
		// Instant upgrade paid with cash. Adds the cost of finishing the structure's build when
		// one is in progress. A full vault shows the bank message; otherwise the upgrade's cash
		// cost is added to the dialog amounts and the dialog goes to the build-first callback or
		// the boost callback.
		bool bCostructing = false;

		uint conReqMoney = 0;
		uint conReqTime = 0;
		
        if (m_StructureRaceSkill.IsUpgrading())
        {
            GameMgr.Money.GetNeedCashAmountTime(m_StructureRaceSkill.m_StructureInfo._BuildRemainSec,m_StructureRaceSkill.m_TableNextLvStat.BuildTime, out conReqMoney, out conReqTime);
			bCostructing = true;
        }

        TableSkillData tblSkill = GameMgr.TableSkill.Get(m_SelectSkill._TID);
        if (tblSkill == null)
            return;

        // 필요 골드
        TableSkillValueData tblSkillNextLv = GameMgr.TableSkillValue.Get(m_SelectSkill._TID + m_SelectSkill._Lv + 1);
        if(tblSkillNextLv == null)
            return;

		ulong needMoney = tblSkillNextLv.ReqMoney;
        GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.RaceSkillUpgrade, (byte)0, PCBUFF_MONEY_KIND, ref needMoney);
		IconResourceKind[] resourceIcon = new IconResourceKind[]{IconResourceKind.Gold};
		ulong[] reqIron = { needMoney };
		uint uCashAmount = 0;
		uint uMicroCashAmount = 0;
		MoneyMgr.ResourceParam resourceParam = new MoneyMgr.ResourceParam()
		{
			Money = new MoneyMgr.MoneyParam(needMoney, 0, 0), 
			Time = new MoneyMgr.TimeParam((uint)tblSkillNextLv.UpgradeTime, (uint)tblSkillNextLv.UpgradeTime)
		};
		// Only the vault limit is checked here; a plain gold shortfall is covered by the cash
		// price computed below.
		MoneyMgr.FailedReasonFlag flag = GameMgr.Money.IsHavingEnoughMoney(resourceParam.Money);
		if (BitMask.IsSet<MoneyMgr.FailedReasonFlag>(flag, MoneyMgr.FailedReasonFlag.MoneyLimit))
		{
			// 금고 공간 부족.
			MessageBox.Param param = new MessageBox.Param(
				"MSG_BOX_TITLE_NEEDMOREBANK",
				"MSG_BOX_CONTENTS_NEEDMOREBANK",
				null, 
				MessageBox.MsgBoxStyle.Default, false);
			GameMgr.Message.MessageBoxUI(param, false, true);
		}
		else
		{
			GameMgr.Money.GetNeedCashAmount(resourceParam, out uCashAmount, out uMicroCashAmount);
			conReqMoney += uCashAmount;
			conReqTime += uMicroCashAmount;
			if(bCostructing)
			{
				MessageBox.Param param = new MessageBox.CashParam(
					"MSG_BOX_TITLE_BUILDING", 
					UIMgr.GetString("MSG_BOX_CONTENTS_BUILDING_AND_BUY", UIMgr.GetString("&(UI_Building)")), 
					conReqMoney, 
					conReqTime, 
					MsgCB_UpgradeCashClickConstructOK, 
					null, 
					null, 
					true);
				GameMgr.Message.MessageBoxUI(param, false, true);
			}
			else
			{
				// The boost text shows the micro-cash amount with the skill's name.
				string desc = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(uMicroCashAmount),  UIMgr.GetString(tblSkill.Name));
				MessageBox.Param param = new MessageBox.CashParam(
					"MSG_BOX_TITLE_BOOST", 
					desc, 
					conReqMoney, 
					conReqTime, 
					MsgCB_UpgradeCashClickOK, 
					null, 
					null, 
					true);
				GameMgr.Message.MessageBoxUI(param, true, true);
			}
		}
	}
	
    public void MsgCB_UpgradeCashClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Instant-upgrade callback: with enough cash it sends one request with the instant flag
        // and keeps the window open while coRefreshNewLvSkill waits for the new level; without it
        // the shop opens and the window closes.
        uint uRequireMoney = 0;
        uint uCashAmount = 0;
        object[] param;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            if (param[0] != null)
                uRequireMoney = System.Convert.ToUInt32(param[0]);
            if (param[1] != null)
                uCashAmount = System.Convert.ToUInt32(param[1]);
        }

        if(GameMgr.Money.IsHavingEnoughCash(uCashAmount))
        {
            // While a STRUCTURE_JOB_INFO ack is awaited, a repeated click sends nothing, so one
            // instant upgrade cannot be sent twice.
            if (GameMgr.Connection.IsWaitPacketAck((ushort)PacketID.G2C.STRUCTURE_JOB_INFO) == false)
            {
                GameMgr.Connection.AddWaitPacketAck((ushort)PacketID.G2C.STRUCTURE_JOB_INFO);

                GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (ushort)(m_SelectSkill._Lv+1), CASH_FLAG_INSTANT, 0);
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);

                // 즉시 완료하고 갱신.
                StartCoroutine(coRefreshNewLvSkill(m_SelectSkill._TID, m_SelectSkill._Lv));
            }
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
            Close();
        }
    }

    private IEnumerator coRefreshNewLvSkill(uint skillTID, ushort prevLv)
    {
        // Waits for the instant upgrade to land, then picks the next view. It polls every frame
        // until the player's level for skillTID differs from prevLv, stores prevLv + 1, and stays
        // on the select view only if yet another upgrade is allowed. For prevLv 4 it reads rows
        // TID + 5 and TID + 6; a missing TID + 6 returns to the list.
        UpgradeUIState refreshState = UpgradeUIState.UpgradeSelect;

        while (prevLv == GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RaceSkill, skillTID))
        {
            yield return null;
        }

        m_SelectSkill._Lv = (byte)(prevLv + 1);

        // 예외처리.
        TableSkillData tblSkill = GameMgr.TableSkill.Get(skillTID);
        TableSkillValueData tblSkillLv = GameMgr.TableSkillValue.Get(skillTID + m_SelectSkill._Lv);
        TableSkillValueData tblSkillNextLv = GameMgr.TableSkillValue.Get(skillTID + m_SelectSkill._Lv + 1);
        if (tblSkillNextLv == null)
        {
            refreshState = UpgradeUIState.SkillList;
        }
        else
        {
            ushort townHallLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall);
            ushort raceSkillLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.RaceSkill);
            // Any of the cap, the town hall OpenLv or the race skill structure's UpgradeLimitLv
            // blocking the next level sends the player back to the list, matching the rules the
            // list rows use.
            if (m_SelectSkill._Lv >= MAX_SKILL_LEVEL
                || townHallLv < tblSkill.OpenLv
                || raceSkillLv < tblSkillNextLv.UpgradeLimitLv)
            {
                refreshState = UpgradeUIState.SkillList;
            }
        }

        // Back from the refreshed select view returns to the list.
        m_ePreveState = UpgradeUIState.SkillList;
        SetUpgradeUIState(refreshState);
    }

    public void MsgCB_UpgradeCashClickConstructOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Build-first callback of the instant dialog: with enough cash it starts the coroutine
        // that finishes the build and then sends the instant upgrade; without it the shop opens
        // and the window closes.
        uint uRequireMoney = 0;
        uint uCashAmount = 0;
        object[] param;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out param))
        {
            if (param[0] != null)
                uRequireMoney = System.Convert.ToUInt32(param[0]);
            if (param[1] != null)
                uCashAmount = System.Convert.ToUInt32(param[1]);
        }

        if(GameMgr.Money.IsHavingEnoughCash(uCashAmount))
        {
            StartCoroutine(UpgradeCashClickConstructOK());
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
            Close();
        }
    }

    private IEnumerator UpgradeCashClickConstructOK()
    {
        // Finishes the build and polls each frame for the refetched structure to stop upgrading
        // before sending the instant upgrade; the window stays open and coRefreshNewLvSkill takes
        // over the refresh.
        m_StructureRaceSkill.SetBuildTime(0, false, true, true);

        while(GameMgr.PcOwn.GetStructure(m_SelectStructureID, out m_StructureRaceSkill) == false
            || m_StructureRaceSkill.IsUpgrading() == true)
        {
            yield return null;
        }
        GameMgr.Network.SendStructureJobUpdate(SendStructureUpdateCmdKind.UpOpt, m_SelectStructureID, (byte)StructureWork.Upgrade, (byte)StructureOrderKind.Create, m_SelectSkill._TID, (ushort)(m_SelectSkill._Lv+1), CASH_FLAG_INSTANT, 0);
        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.UpgradeRaceSkill);

        // 즉시 완료하고 갱신.
        StartCoroutine(coRefreshNewLvSkill(m_SelectSkill._TID, m_SelectSkill._Lv));
    }


    //====================================================
}
