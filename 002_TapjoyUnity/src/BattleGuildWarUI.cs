/*
 * Drives a full-screen guild war map that shows the two guilds' members side by side, with a score
 * board and a set of pop-up sub windows: member info for the Ready and Progress phases, tower unit
 * support, the result, help and battle history. Awake clones one member frame per slot, anchors
 * each clone on a map image, and caches every widget the sub windows need. Open reads the war
 * state through GetGuildWarStateType, loads two atlases from the asset bundle passed as its single
 * parameter, lays out the map and shows the widgets for that phase. Network responses then call
 * the public Open*Window, Update* and Refresh* methods. SelectedPcNo and OpenedSubWindowType carry
 * state from those methods to the button callbacks. RefreshAll sets m_AllRefresh so that Close and
 * Open redraw in place, without unloading atlases, reopening the base window or toggling the map
 * camera.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// The map is laid out horizontally: our guild's images extend from a shared centre image to one
/// side, the enemy's to the other, and the map camera pans between member anchors.
/// </summary>
public class BattleGuildWarUI : WrapUIBase
{
    //mapsquarepixel = nMapCameraHeight * 2
    private const float MapSquarePixel = 1023.0f;

    /// <summary>
    /// Fixed sizes for this screen: 11 map images per side (the centre image plus ten side images),
    /// 3 result rows in the Progress-phase window for our members (two attacks plus one defence), 2
    /// used as the per-guild array size in the result window, and 4 help tabs.
    /// </summary>
    private enum Property
    {
        MapMax = 11,
        AttackCntMax = 3,
        BestAttackerIndex = 2,
        HelpTabMax = 4,
    }

    /// <summary>
    /// Indexes into m_UIAtlas; the asset names are built from these values plus one, so GuildWarUI1
    /// loads "GuildWarUI1". The first atlas draws the map images, the second draws their "Props"
    /// children.
    /// </summary>
    private enum AtlasType
    {
        GuildWarUI1 = 0,
        GuildWarUI2,
        Max,
    }

    /// <summary>
    /// Outcome computed locally in RefreshResultInfoWindow from the two score records.
    /// </summary>
    private enum GuildWarResult
    {
        Win = 0,
        Lose,
        Draw,
        Max,
    }

    /// <summary>
    /// One member marker on the map, built from the template frame. It keeps the member's PcNo in
    /// its UI_Data so that map-wide lookups (MoveToPcNo, RefreshBattleUIFx, FindRecommender) can
    /// match a slot to a player.
    /// </summary>
    private class CloneGuildMember
    {
        public CloneGuildMember(GameObject cloneFrame)
        {
            // Each marker is its own instance of the template; Awake destroys the template
            // afterwards, so the template must not be referenced after construction.
            m_Root = GameObject.Instantiate(cloneFrame) as GameObject;
            
            // The star mark is built without its inactive-state mark, so only earned stars are
            // drawn.
            m_StarMark.UseDeactiveMark = false;
            m_StarMark.Init(m_Root.transform);

            m_UIData = m_Root.GetComponent<UI_Data>();
            m_SendTowerUnitMark = m_Root.transform.Find("SendTowerUnitMark");
            m_HallMark = m_Root.transform.Find("HallMark").gameObject.GetComponent<UISprite>();
            m_DestroyHallMark = m_Root.transform.Find("DestroyHallMark").gameObject.GetComponent<UISprite>();
            m_Circle = m_Root.transform.Find("Circle").gameObject.GetComponent<UISprite>();
            m_BattleInfo = m_Root.transform.Find("BattleInfo");
            m_EnemyPcNameLabel = m_BattleInfo.Find("PcNameLabel").gameObject.GetComponent<UILabel>();
            m_FightEffect = m_BattleInfo.transform.Find("FightEffect");
            m_DestroyEffect = m_Root.transform.Find("DestroyEffect");
            m_PcNameLabel = m_Root.transform.Find("PcNameLabel").gameObject.GetComponent<UILabel>();
            m_LevelLabel = m_Root.transform.Find("LevelLabel").gameObject.GetComponent<UILabel>();
            
            // Lifts the destroy effect's render queue above the regular effect queue so it draws
            // on top of the map sprites.
            UtilGameUI.ChangeRenderQueue(m_DestroyEffect.gameObject, GlobalValue.RQI_EFFECT + 200);
        }

        /// <summary>
        /// Zero or an unset value until Init has run with a member that the guild manager knows
        /// about.
        /// </summary>
        public long PcNo
        {
            get { return m_UIData.m_Int64; }
        }

        public Transform GetRoot()
        {
            return m_Root.transform;
        }

        public void SetActive(bool active)
        {
            UtilGameObject.SetActive(m_Root, active);
        }

        /// <summary>
        /// Fills the marker for one member. index is the zero-based slot, shown one-based in front
        /// of the name, so slot 0 reads "1. Name". The method returns silently when the manager has
        /// no record for pcNo, which leaves the marker showing whatever it showed before.
        /// </summary>
        public void Init(long pcNo, int index, bool our, GuildWarStateType guildWarState)
        {
            GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(pcNo);

            if(null == guildWarMember)
            {
                return;
            }

            m_UIData.m_Int64 = guildWarMember._PcNo;

            m_PcNameLabel.text = string.Format("{0}. {1}", index + 1, guildWarMember._PcName);
            m_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", guildWarMember._Level);

            // Hall structure TID is the per-race base TID plus the hall level, with level 0
            // treated as 1. For example, hall level 0 and hall level 1 both give base + 1, and
            // level 5 gives base + 5.
            uint structureTID = GlobalValue.s_HallObjectTableTIDs[(int)guildWarMember._Race];
            structureTID += System.Math.Max(guildWarMember._HallLevel, (byte)1);
            TableObjectLvStatData tableData = GameMgr.TableObjectLvStat.Get(structureTID);
            TableShapeData tableShapeData = GameMgr.TableShape.Get(tableData.ShapeTID);
            string hallIconName = tableShapeData.Body;

            GameMgr.Icon.SetIcon(m_HallMark, IconMgr.Type.Structure, hallIconName);

            // Circle colour: green for the local player, blue for other members of our guild, red
            // for every enemy member.
            if (our)
                m_Circle.color = NGUIUtil.HexToColor(pcNo == GameMgr.PcOwn.PcNo ? "#63FF7E" : "#3BD6FF");
            else
                m_Circle.color = NGUIUtil.HexToColor("#FF0000");

            // Our guild sits on the mirrored side of the map, so its hall sprites are flipped to
            // face the centre.
            if (our)
            {
                m_HallMark.flip = UIBasicSprite.Flip.Horizontally;
                m_DestroyHallMark.flip = UIBasicSprite.Flip.Horizontally;
            }

            RefreshDestroyPercent(true);
            RefreshSendTowerUnitMark(guildWarState);
            // An _UnderAttackPcNo of -1 means nobody is attacking this member, which hides the
            // battle info.
            SetBattleInfo(-1L == guildWarMember._UnderAttackPcNo ? false : true, guildWarMember._UnderAttackPcNo);
        }

        /// <summary>
        /// Shows or hides the "being attacked" overlay. The attacker's name is cleared first, so an
        /// unknown atkPcNo (including -1) leaves it blank. The tween and sound play only when start
        /// is true.
        /// </summary>
        public void SetBattleInfo(bool start, long atkPcNo)
        {
            UtilGameObject.SetActive(m_BattleInfo, start);
            m_EnemyPcNameLabel.text = string.Empty;

            GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(atkPcNo);

            if(null != guildWarMember)
            {
                m_EnemyPcNameLabel.text = guildWarMember._PcName;
            }

            // 사운드
            if (start)
            {
                UIMgr.PlayTweenAnimation(m_FightEffect.gameObject, true);
                GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.OtherBattle, 0.1f);
            }

            UtilGameObject.SetActive(m_FightEffect, start);
        }
        /// <summary>
        /// Reads the member's current destroy rate (0 to 1) and swaps the hall sprites. Any rate
        /// above zero turns on the destroy effect; the intact hall is shown for every rate except
        /// exactly 1.0, and the destroyed hall only at exactly 1.0. For example, 0.5 shows the
        /// effect with the intact hall, and 1.0 shows the destroyed hall.
        /// </summary>
        public void RefreshDestroyPercent(bool playStarEffect)
        {
            GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(m_UIData.m_Int64);

            if(null == guildWarMember)
            {
                return;
            }

            bool destroyed = (0.0f < guildWarMember._DestroyRate);

            UtilGameObject.SetActive(m_DestroyEffect, destroyed);

            m_StarMark.SetDestroyPercent(guildWarMember._DestroyRate);
            UtilGameObject.SetActive(m_HallMark, 1.0f != guildWarMember._DestroyRate);
            UtilGameObject.SetActive(m_DestroyHallMark, 1.0f == guildWarMember._DestroyRate);
        }

        /// <summary>
        /// The support request mark is hidden first, then shown only when every check passes: the
        /// war is in Ready, the marker is not the local player, the marker belongs to our guild,
        /// the member is known, and the member is not fully supported. Any failed check leaves it
        /// hidden.
        /// </summary>
        public void RefreshSendTowerUnitMark(GuildWarStateType guildWarState)
        {
            UtilGameObject.SetActive(m_SendTowerUnitMark, false);

            if(GuildWarStateType.Ready != guildWarState) { return; }

            // 내가아닐때
            if(m_UIData.m_Int64 == GameMgr.PcOwn.PcNo) { return; }

            // 우리길드
            if(false == GameMgr.Guild.m_GuildWarOurMembers.Exists((long n) => { return n == m_UIData.m_Int64; }))
            {
                return;
            }

            GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(m_UIData.m_Int64);

            if(null == guildWarMember) { return; }

            // 미비거나.. 
            if (guildWarMember._FullSupported) { return; }

            UtilGameObject.SetActive(m_SendTowerUnitMark, true);
        }

        private GameObject m_Root = null;
        private Transform m_SendTowerUnitMark = null;
        private UILabel m_PcNameLabel = null;
        private UILabel m_LevelLabel = null;
        private UILabel m_EnemyPcNameLabel = null;
        private UISprite m_HallMark = null;
        private UISprite m_DestroyHallMark = null;
        private UISprite m_Circle = null;
        private Transform m_BattleInfo = null;
        private Transform m_FightEffect = null;
        private Transform m_DestroyEffect = null;
        private StarMark m_StarMark = new StarMark();
        private UI_Data m_UIData = null;
    }

    /// <summary>
    /// One row in the Ready-phase tower unit list of our member window. Its UI_Data is the payload
    /// that the minus button passes to Callback_ClickROPIWindowMinusBtn.
    /// </summary>
    public class CloneApplyUnitSlot : GridFrameBase
    {
        public CloneApplyUnitSlot(GameObject root, Transform parent) : base(root, parent)
        {
            m_CntLabel = root.transform.Find("CntLabel").GetComponent<UILabel>();
            m_LevelLabel = root.transform.Find("LevelLabel").GetComponent<UILabel>();
            m_TowerUnitMark = root.transform.Find("TowerUnitMark").GetComponent<UISprite>();
            m_MinusMark = root.transform.Find("MinusMark");
            m_UIData = root.GetComponent<UI_Data>();
        }

        /// <summary>
        /// m_Int64 is the receiving member, m_UInt32 the unit TID and m_SubInt32 the unit level;
        /// the minus callback sends these three values back to the server to remove the unit. index
        /// is kept in m_Int32.
        /// </summary>
        public void Init(int index, long pcNo, GuildTowerUnit guildTowerUnit)
        {
            m_UIData.m_Int32 = index;
            m_UIData.m_SubInt32 = guildTowerUnit._Lv;
            m_UIData.m_Int64 = pcNo;
            m_UIData.m_UInt32 = guildTowerUnit._Tid;

            // 레벨
            m_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", guildTowerUnit._Lv);

            // 수
            m_CntLabel.text = UIMgr.MakeCommaNum(guildTowerUnit._Cnt);

            // 마인드
            UtilGameObject.SetActive(m_MinusMark, GameMgr.PcOwn.IsMe(pcNo));

            // 아이콘
            TableObjectData data = GameMgr.TableObject.Get(guildTowerUnit._Tid);

            // When the unit TID has no table row, the icon keeps whatever sprite it had before.
            if (null != data)
            {
                GameMgr.Icon.SetIcon(m_TowerUnitMark, IconMgr.Type.Creature, data.Icon);
            }
        }

        private UILabel m_CntLabel = null;
        private UILabel m_LevelLabel = null;
        private UISprite m_TowerUnitMark = null;
        private Transform m_MinusMark = null;
        private UI_Data m_UIData = null;
    }
    

    /// <summary>
    /// One of the local player's stored units in the support window. UI_Data holds the values that
    /// Callback_ClickATCloneMyUnitSlot reads back after finding the slot by its grid index.
    /// </summary>
    public class CloneMyUnitSlot : GridFrameBase
    {
        public CloneMyUnitSlot(GameObject root, Transform parent) : base(root, parent)
        {
            m_UnitIcon = root.transform.Find("CharIconBG/CharIcon").GetComponent<UISprite>();
            m_LevelLabel = root.transform.Find("LevelLabel").GetComponent<UILabel>();
            m_CntLabel = root.transform.Find("CntLabel").GetComponent<UILabel>();
            m_AppliedCntLabel = root.transform.Find("AppliedCntLabel").GetComponent<UILabel>();
            m_UIData = root.GetComponent<UI_Data>();
        }

        public int Index
        {
            get { return m_UIData.m_SubInt32; }
        }

        public uint UnitTID
        {
            get { return m_UIData.m_UInt32; }
        }

        public ushort StructureID
        {
            get { return m_UIData.m_UInt16; }
        }

        public short UnitLv
        {
            get { return m_UIData.m_Int16; }
        }

        /// <summary>
        /// Returns without touching UI_Data when the TID has no table row, so such a slot keeps
        /// stale values. The level shown is the player's barrack upgrade level for that unit type,
        /// not a per-stack value. The applied count always starts at "0".
        /// </summary>
        public void Init(StorageInfo storageInfo, int index)
        {
            TableObjectData data = GameMgr.TableObject.Get(storageInfo.m_Storage._Tid);
            
            if(null == data)
            {
                return;
            }
            
            m_UIData.m_SubInt32 = index;
            m_UIData.m_UInt32 = storageInfo.m_Storage._Tid;
            m_UIData.m_UInt16 = storageInfo.m_StructureID;
            m_UIData.m_Int16 = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.BarrackLv, storageInfo.m_Storage._Tid);

            GameMgr.Icon.SetIcon(m_UnitIcon, IconMgr.Type.Creature, data.Icon);
            m_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", UnitLv);
            m_CntLabel.text = UIMgr.MakeCommaNum(storageInfo.m_Storage._Cnt);
            m_AppliedCntLabel.text = "0";
        }

        private UISprite m_UnitIcon = null;
        private UILabel m_LevelLabel = null;
        private UILabel m_CntLabel = null;
        private UILabel m_AppliedCntLabel = null;
        private UI_Data m_UIData = null;
    }

    /// <summary>
    /// A read-only row listing a unit already supplied to the selected member.
    /// </summary>
    public class CloneAppliedUnitSlot : GridFrameBase
    {
        public CloneAppliedUnitSlot(GameObject root, Transform parent) : base(root, parent)
        {
            m_UnitIcon = root.transform.Find("CharIconBG/CharIcon").GetComponent<UISprite>();
            m_LevelLabel = root.transform.Find("LevelLabel ").GetComponent<UILabel>();
            m_CntLabel = root.transform.Find("CntLabel").GetComponent<UILabel>();
        }

        public void Init(GuildTowerUnit info, int index)
        {
            TableObjectData data = GameMgr.TableObject.Get(info._Tid);

            if (null == data)
            {
                return;
            }
            
            GameMgr.Icon.SetIcon(m_UnitIcon, IconMgr.Type.Creature, data.Icon);
            m_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", info._Lv);
            m_CntLabel.text = UIMgr.MakeCommaNum(info._Cnt);
        }

        private UISprite m_UnitIcon = null;
        private UILabel m_LevelLabel = null;
        private UILabel m_CntLabel = null;
    }

    /// <summary>
    /// Fixed widgets assigned in the Unity inspector; the rest of the UI is found by path in Awake
    /// and AwakeSubWindow.
    /// </summary>
    [SerializeField] private Transform m_ScreenArea = null;
    [SerializeField] private Transform m_TrainBtn = null;
    [SerializeField] private Transform m_TrainBoostBtn = null;
    [SerializeField] private UILabel m_TrainBoostCost = null;
    [SerializeField] private Transform m_BattleLogBtn = null;
    [SerializeField] private Transform m_MyPosBtn = null;
    [SerializeField] private UILabel m_RecommenderLabel = null;
    [SerializeField] private Transform m_FirstEffect = null;
    [SerializeField] private UILabel m_EffectStateLabel = null;
    [SerializeField] private UILabel m_AttckCountLabel = null;
    [SerializeField] private Transform m_TimeLabel = null;
    [SerializeField] private UILabel m_LeftTimeLabel = null;
    [SerializeField] private UISprite m_ScoreCashIcon = null;
    [SerializeField] private UILabel m_ScoreCashLabel = null;
    [SerializeField] private Transform m_RewardFrame = null;
    [SerializeField] private Transform m_ReadyInfo = null;
    [SerializeField] private Transform m_ResultInfo = null;
    [SerializeField] private Transform m_ResultBtn = null;
    [SerializeField] private Transform m_CenterMark = null;
    [SerializeField] private Transform m_ScoutNoticeLabel = null;

    /// <summary>
    /// Root of each sub window, indexed by SubWindowType and filled in AwakeSubWindow.
    /// </summary>
    private Transform[] m_SubWindows = new Transform[(int)SubWindowType.Max];
    private UIMapCamera m_UIMapCamera = null;

    // 유저 인포
    // ReadyEnemyPcInfo
    private UILabel m_REPIEnemyPcNameLabel = null;
    private HeroMark m_REPIHeroMark = new HeroMark();
    private Transform m_REPIRightBtn = null;
    private Transform m_REPILeftBtn = null;
    // ReadyOurPcInfo
    private Transform m_OurPc = null;
    private Transform m_MyPc = null;
    private UILabel m_ROPILevelPcNameLabel = null;
    private UILabel m_ROPIApplyUnitCntLabel = null;
    private HeroMark m_ROPIHeroMark = new HeroMark();

    /// <summary>
    /// Rows listing the tower units the selected member of our guild has already received (Ready
    /// phase).
    /// </summary>
    private GridPool<CloneApplyUnitSlot> m_GridPoolApplyTowerUnitSlot = null;

    private Transform m_ROPIRightBtn = null;
    private Transform m_ROPILeftBtn = null;

    // ApplyTowerUnit
    private UILabel m_ATGroupCnt = null;
    private UILabel m_ATPersonCnt = null;
    /// <summary>
    /// Tower units received by the currently selected member. It is filled by RefreshTowerUnits,
    /// updated in place by UpdateApplyTowerUnitWindow and read by both the ReadyOurPcInfo and
    /// ApplyTowerUnit windows.
    /// </summary>
    private List<GuildTowerUnit> m_TowerUnits = new List<GuildTowerUnit>();
    private GridPool<CloneMyUnitSlot> m_GridPoolMyUnitSlots = null;
    private GridPool<CloneAppliedUnitSlot> m_GridPoolMyAppiedUnitSlots = null;
    // ProgressEnemyPcInfo
    private UILabel m_PEPIPcNameLabel = null;
    private UILabel m_PEPIOurPcNameLabel = null;
    private UILabel m_PEPIDamagePercentLabel = null;
    private StarMark m_PEPIStarMark = new StarMark();
    private MoneyMark m_PEPIMoneyMark = new MoneyMark();
    private HeroMark m_PEPIHeroMark = new HeroMark();
    private Transform m_PEPIRelpalyBtn = null;
    private Transform m_PEPIDisableBtn = null;
    private Transform m_PEPIRightBtn = null;
    private Transform m_PEPILeftBtn = null;
    // ProgressOurPcInfo
    private UILabel m_POPIPcNameLabel = null;
    /// <summary>
    /// Rows 0 and 1 show this member's attacks; the last row (AttackCntMax - 1) shows the attack
    /// made against them.
    /// </summary>
    private UILabel[] m_POPIEnemyPcNameLabel = new UILabel[(int)Property.AttackCntMax];
    private UILabel[] m_POPIDamagePercentLabel = new UILabel[(int)Property.AttackCntMax];
    private StarMark[] m_POPIStarMark = new StarMark[(int)Property.AttackCntMax];
    /// <summary>
    /// Each row's replay button; m_UInt64 holds the battle key (0 means no battle) and m_Int64
    /// holds the other player's PcNo.
    /// </summary>
    private UI_Data[] m_POPIReplayKey = new UI_Data[(int)Property.AttackCntMax];
    private Transform[] m_POPIDisabledBtn = new Transform[(int)Property.AttackCntMax];
    private UIButton m_POPIPcScoutBtn = null;
    /// <summary>
    /// Index 0 holds the button's disabled sprite, index 1 its normal sprite; both are read from
    /// the button once in AwakeSubWindow.
    /// </summary>
    private string[] m_POPIPcScoutBtnSprite = new string[2];
    private Transform m_POPIRightBtn = null;
    private Transform m_POPILeftBtn = null;
    // ResultInfo
    private UILabel[] m_RIGuildNameLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UILabel[] m_RIGuildScoreLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UILabel[] m_RIStarScoreLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UILabel[] m_RIWinScoreLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UILabel[] m_RIAttackTotalCntLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UILabel[] m_RIAvarageDestroyLabel = new UILabel[(int)Property.BestAttackerIndex];
    private UISprite[] m_RIOurGuildEmblemMark = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
    private UISprite[] m_RIEnemyGuildEmblemMark = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
    private Transform m_RIWinRewardFrame = null;
    private Transform m_RILoseRewardFrame = null;
    private UIMark m_RICashMark = new UIMark();
    private UISprite m_RIResultMark = null;
    private MoneyMark m_RIWinBattleMoneyMark = new MoneyMark();
    private MoneyMark m_RIWinAddMoneyMark = new MoneyMark();
    private MoneyMark m_RILoseMoneyMark = new MoneyMark();
    // HelpWindow
    private bool m_bInitHelpWindow = false;
    private UIToggle[] m_HelpToggle = new UIToggle[(int)Property.HelpTabMax];

    // 상대 길드, 우리 길드
    private CloneGuildMember[,] m_GuildMember = new CloneGuildMember[(int)Versus.Max, GlobalDefine.MaxGuildWarMember];
    /// <summary>
    /// Map images per side. Index 0 is the shared centre image for both sides, and indexes 1 and up
    /// are that side's left or right images.
    /// </summary>
    private UISprite[,] m_WorldMapImage = new UISprite[(int)Versus.Max,(int)Property.MapMax];
    private UISprite[] m_WorldMapEndImage  = new UISprite[(int)Versus.Max];
    /// <summary>
    /// 우리길드팩(현재OurPack), 적팩(현재 9개)
    /// </summary>
    private UILabel[] m_GuildNameLabel = new UILabel[(int)Versus.Max];
    private UILabel[] m_BattleCountLabel = new UILabel[(int)Versus.Max];
    private Transform[] m_Star = new Transform[(int)Versus.Max];
    private UILabel[] m_StarCntLabel = new UILabel[(int)Versus.Max];
    private UISprite[] m_ResultSprite = new UISprite[(int)Versus.Max];
    private UISprite[] m_OurGuildEmblemMark = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
    private UISprite[] m_EnemyGuildEmblemMark = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
    private MoneyMark m_MoneyMark = new MoneyMark();

    /// <summary>
    /// Atlases loaded from the asset bundle in Open and destroyed in Unload; Unload treats a null
    /// first entry as "nothing loaded".
    /// </summary>
    private UIAtlas[] m_UIAtlas = new UIAtlas[(int)AtlasType.Max];

    /// <summary>
    /// Closes whichever sub window is open. With none open, OpenedSubWindowType is Max and
    /// ActiveSubWindow only resets the state.
    /// </summary>
    public void Callback_SubWindowClose()
    {
        ActiveSubWindow(OpenedSubWindowType, false);
    }

    public void Callback_ClickCloneGuildPc(long pcNo)
    {
        SendPacketByPcNo(pcNo);
    }

    /// <summary>
    /// Selects the member first, because SendGuildWarUnitSupportInfo reads SelectedPcNo.
    /// </summary>
    public void Callback_ClickCloneGuildPcTowerUnit(long pcNo)
    {
        SelectedPcNo = pcNo;
        SendGuildWarUnitSupportInfo();
    }

    public void Callback_ClickHelpBtn()
    {
        OpenHelpWindow();
    }

    public void Callback_ClickResultBtn()
    {
        OpenResultInfoWindow();
    }

    public void Callback_ClickBattleLogBtn()
    {
        // 전투 로그
    }

    public void Callback_ClickMyPosBtn()
    {
        MoveToPcNo(GameMgr.PcOwn.PcNo);
    }

    public void Callback_ClickBackBtn()
    {
		GameMgr.UI.Get("UIBattleGuildWar").Close();
    }

    /// <summary>
    /// Both train buttons do nothing while a tutorial is playing.
    /// </summary>
    public void Callback_ClickTrainBtn()
    {
        if (GameMgr.Tutorial.IsPlayTutorial()) { return; }
        GameMgr.PcOwn.TrainAll();
    }

    public void Callback_ClickTrainBoostBtn()
    {
        if (GameMgr.Tutorial.IsPlayTutorial()) { return; }
        GameMgr.PcOwn.TrainByCash();
    }

    /// <summary>
    /// Scouting is requested with useScouting false for enemy targets. For our guild it is true,
    /// except during Progress, when it depends on the target being in the our-members list. The sub
    /// window is closed after the request is sent.
    /// </summary>
    public void Callback_ClickSubWindowScoutBtn()
    {
        if (SelectedPcNo == GlobalDefine.CommInvalidPcNo)
        {
            return;
        }

        UtilGameUI.AddBattleStartEndEvent();

        bool useScouting = true;

        if (false == GameMgr.Guild.IsGuildWarOurGuild(SelectedPcNo))
        {
            useScouting = false; 
        }
        else
        {
            if (GuildWarStateType.Progress == GameMgr.Guild.GuildWarState)
            {
                useScouting = GameMgr.Guild.m_GuildWarOurMembers.Contains(SelectedPcNo);
            }
        }

        GameMgr.ProcGame.SendBattleScouting(BattleType.GuildWarType, SelectedPcNo, useScouting);

        Callback_SubWindowClose();
    }

    /// <summary>
    /// OK handler of the confirmation box built in Callback_ClickSubWindowAttackBtn; it starts the
    /// battle against SelectedPcNo and closes the sub window.
    /// </summary>
    public void MsgCB_AttackClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if(SelectedPcNo == GlobalDefine.CommInvalidPcNo)
        {
            return;
        }

        UtilGameUI.AddBattleStartEndEvent();

        GameMgr.ProcGame.SendBattleReady(BattleType.GuildWarType, SelectedPcNo, false);
        Callback_SubWindowClose();
    }

    public void Callback_ClickSubWindowAttackBtn()
    {
        // 공격불가능을 체크
        if(false == UtilGameUI.CheckAttackable(BattleType.GuildWarType, true))
        {
            return;
        }

        MessageBox.Param msgBoxParam = new MessageBox.Param("MSG_BOX_TITLE_ATTACKCHECK", "MSG_BOX_CONTENTS_ATTACKCHECK");
        // The first button runs MsgCB_AttackClickOK; the second has no handler and only dismisses
        // the box.
        msgBoxParam += new MessageBox.ButtonInfo(MsgCB_AttackClickOK, string.Empty);
        msgBoxParam += new MessageBox.ButtonInfo(null, string.Empty);
        GameMgr.Message.MessageBoxUI(msgBoxParam);
    }

    /// <summary>
    /// The arrow that was pressed decides the direction: any transform other than the left button
    /// counts as "next". The neighbour's info is then requested from the server for the current
    /// phase.
    /// </summary>
    public void Callback_ClickREPILeftRightBtn(Transform left)
    {
        long pcNo = GetGuildMemberPcNo(SelectedPcNo, (m_REPILeftBtn != left));

        if (pcNo == GlobalDefine.CommInvalidPcNo)
            return;
        SendPacketByPcNo(pcNo);
    }

    /// <summary>
    /// Only the receiving player can remove units from their own list. The level stored in
    /// m_SubInt32 is narrowed to a byte for the packet.
    /// </summary>
    public void Callback_ClickROPIWindowMinusBtn(UI_Data uiData)
    {
        if(false == GameMgr.PcOwn.IsMe(uiData.m_Int64))
        {
            return;
        }

        GameMgr.Network.SendGuildWarUnitRemove(ServerType.World, uiData.m_UInt32, (byte)uiData.m_SubInt32);
    }

    public void Callback_ClickROPIWindowApplyBtn()
    {
        SendGuildWarUnitSupportInfo();
    }

    public void Callback_ClickPOPILeftRightBtn(Transform left)
    {
        long pcNo = GetGuildMemberPcNo(SelectedPcNo, (m_POPILeftBtn != left));
        if (pcNo == GlobalDefine.CommInvalidPcNo)
            return;
        SendPacketByPcNo(pcNo);
    }

    /// <summary>
    /// Sends one unit from the local player's storage to SelectedPcNo. The request is refused when
    /// nobody is selected, when the target is the local player, when the local player is not in
    /// this war's guild, or when lookups fail.
    /// </summary>
    public void Callback_ClickATCloneMyUnitSlot(int index)
    {
        if (SelectedPcNo == -1L) { return; }

        if (SelectedPcNo == GameMgr.PcOwn.PcNo) { return; }

        if(false == GameMgr.Guild.IsGuildWarOurGuild(GameMgr.PcOwn.PcNo))
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLE_GUILDWAR_OUTMEMBER"), Color.red);
            return;
        }

        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(SelectedPcNo);

        if(null == guildWarMember) { return; }

        CloneMyUnitSlot clone = m_GridPoolMyUnitSlots.GetFrameByIndex(index);

        if(null == clone) { return; }

        TableObjectData tableData = GameMgr.TableObject.Get(clone.UnitTID);

        if(null == tableData) { return; }

        // 풀이거나 풀이 될 것 같거나
        if(guildWarMember._FullSupported ||
            GameMgr.Guild.ApplyUnitRcvMax - GameMgr.Guild.ApplyUnitRcv < tableData.Cost)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILD_REQARMY_FULL"), Color.red);
            return;
        }

        // 요청수 초과
        if(UnitSupportCnt >= (byte)GameDefine.Command_GuildWarTowerUnitSupport.Cnt)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILD_REQARMY_NOREQ"), Color.red);
            return;
        }

        // Each click sends exactly one unit, identified by the source structure, the TID and the
        // level narrowed to a byte.
        GameMgr.Network.SendGuildWarUnitSupport((int)DestinationType.World, SelectedPcNo, clone.StructureID, clone.UnitTID, (byte)clone.UnitLv, (sbyte)1);
    }
    /// <summary>
    /// Replay button of a row in the Progress-phase window for our members. A key of 0 or a PcNo of
    /// -1 marks a row without a battle, which OpenProgressOurPcInfoWindow resets before filling.
    /// </summary>
    public void Callback_ClickPOPIWindowReplayBtn(UI_Data uiData)
    {
        if (uiData.m_UInt64 == 0) { return; }

        if (uiData.m_Int64 == -1L) { return; }

        UtilGameUI.AddBattleStartEndEvent();

        GameMgr.ProcGame.SendBattleReplay(BattleType.GuildWarType, uiData.m_Int64, uiData.m_UInt64);
    }

    public void Callback_ClickROPILeftRightBtn(Transform left)
    {
        long pcNo = GetGuildMemberPcNo(SelectedPcNo, (m_ROPILeftBtn != left));

        if (pcNo == GlobalDefine.CommInvalidPcNo)
            return;

        SendPacketByPcNo(pcNo);
    }

    /// <summary>
    /// Replays the best attack against the selected enemy member; the key is stored when the enemy
    /// window opens and is 0 when there is none.
    /// </summary>
    public void Callback_ClickPEPIWindowReplayBtn()
    {
        if (BestReplayKey == 0) { return; }

        if (SelectedPcNo == -1L) { return; }

        UtilGameUI.AddBattleStartEndEvent();

        GameMgr.ProcGame.SendBattleReplay(BattleType.GuildWarType, SelectedPcNo, BestReplayKey);
    }

    public void Callback_ClickPEPILeftRightBtn(Transform left)
    {
        long pcNo = GetGuildMemberPcNo(SelectedPcNo, (m_PEPILeftBtn != left));

        if (pcNo == GlobalDefine.CommInvalidPcNo)
            return;

        SendPacketByPcNo(pcNo);
    }

    public void Callback_OpenHistoryPopup()
    {
        OpenGuildWarBattleHistory();
    }

    public void Callback_CloseHistoryPopup()
    {
        CloseGuildWarBattleHistry();
    }

    /// <summary>
    /// Plays a battle chosen from the history list, using the same empty checks as the other replay
    /// buttons.
    /// </summary>
    public void Callback_HistoryReplayClick(long uPcNo, ulong uBattleInfoKey)
    {
        if (uBattleInfoKey == 0) { return; }

        if (uPcNo == -1L) { return; }

        UtilGameUI.AddBattleStartEndEvent();

        GameMgr.ProcGame.SendBattleReplay(BattleType.GuildWarType, uPcNo, uBattleInfoKey);
    }

    /// <summary>
    /// Caches every sub window root and its widgets, using fixed child paths under root. The paths
    /// must match the prefab, because a missing child fails here on the first lookup. Setting
    /// OpenedSubWindowType to Max marks that no sub window is open yet.
    /// </summary>
    private void AwakeSubWindow(Transform root)
    {
        OpenedSubWindowType = SubWindowType.Max;

        #region [ ReadyEnemyPcInfoWindow ]
        m_SubWindows[(int)SubWindowType.ReadyEnemyPcInfo] = root.Find("ReadyEnemyPcInfoWindow");
        Transform windowBG = m_SubWindows[(int)SubWindowType.ReadyEnemyPcInfo].Find("WindowBG");
        m_REPIEnemyPcNameLabel = windowBG.Find("TitleFrame/PcName").GetComponent<UILabel>();
        m_REPIHeroMark.Init(windowBG, (int)GlobalDefine.CommonHero.MAX);
        m_REPILeftBtn = windowBG.Find("LeftButton");
        m_REPIRightBtn = windowBG.Find("RightButton");
        #endregion
        
        #region [ ReadyOurPcInfo ]
        m_SubWindows[(int)SubWindowType.ReadyOurPcInfo] = root.Find("ReadyOurPcInfoWindow");
        windowBG = m_SubWindows[(int)SubWindowType.ReadyOurPcInfo].Find("WindowBG");
        m_OurPc = windowBG.Find("OurPc");
        m_MyPc = windowBG.Find("MyPc");
        m_ROPILevelPcNameLabel = windowBG.Find("TitleFrame/LevelPcName").GetComponent<UILabel>();
        m_ROPIApplyUnitCntLabel = windowBG.Find("TowerUnitFrame/ApplyUnitCntLabel").GetComponent<UILabel>();
        m_ROPIHeroMark.Init(windowBG.Find("HeroFrame"), (int)GlobalDefine.CommonHero.MAX);

        Transform listArea = windowBG.Find("TowerUnitFrame/ListArea");

        // Each GridPool takes the list area, its pool object, the frame template and the paths to
        // the grid and the scroll view inside that area.
        m_GridPoolApplyTowerUnitSlot = GridPool<CloneApplyUnitSlot>.CreateInstance(listArea, "SlotPool", "CloneApplyUnitSlot", "ScrollView/ListGrid", "ScrollView");

        m_ROPILeftBtn = windowBG.Find("LeftButton");
        m_ROPIRightBtn = windowBG.Find("RightButton");
        #endregion
        
        #region [ ApplyTowerUnitWindow ]
        m_SubWindows[(int)SubWindowType.ApplyTowerUnit] = root.Find("ApplyTowerUnitWindow");
        windowBG = m_SubWindows[(int)SubWindowType.ApplyTowerUnit].Find("WindowBG");
        Transform groupArea = windowBG.Find("MyTowerUnitFrame");
        m_ATGroupCnt = groupArea.Find("GroupCnt").GetComponent<UILabel>();
        listArea = groupArea.Find("ListArea");

        m_GridPoolMyUnitSlots = GridPool<CloneMyUnitSlot>.CreateInstance(listArea, "SlotPool", "CloneMyUnitSlot", "ScrollView/ListGrid", "ScrollView");

        Transform personArea = windowBG.Find("AppliedTowerUnitFrame");
        m_ATPersonCnt = personArea.Find("PersonCnt").GetComponent<UILabel>();
        listArea = personArea.Find("ListArea");

        m_GridPoolMyAppiedUnitSlots = GridPool<CloneAppliedUnitSlot>.CreateInstance(listArea, "SlotPool", "CloneAppliedUnitSlot", "ScrollView/ListGrid", "ScrollView");
        #endregion
        
        #region [ ProgressEnemyPcInfoWindow ]
        m_SubWindows[(int)SubWindowType.ProgressEnemyPcInfo] = root.Find("ProgressEnemyPcInfoWindow");
        windowBG = m_SubWindows[(int)SubWindowType.ProgressEnemyPcInfo].Find("WindowBG");
        m_PEPIPcNameLabel = windowBG.Find("TitleFrame/PcNameLabel").GetComponent<UILabel>();
        Transform targetInfoFrame = windowBG.Find("TargetInfoFrame");
        m_PEPIRelpalyBtn = targetInfoFrame.Find("RelpalyBtn");
        m_PEPIDisableBtn = targetInfoFrame.Find("DisableBtn");
        m_PEPIOurPcNameLabel = targetInfoFrame.Find("OurPcNameLabel").GetComponent<UILabel>();
        m_PEPIDamagePercentLabel = targetInfoFrame.Find("DamagePercentLabel").GetComponent<UILabel>();
        m_PEPIStarMark.Init(targetInfoFrame);
        m_PEPIMoneyMark.Init(targetInfoFrame);
        m_PEPIHeroMark.Init(targetInfoFrame, (int)GlobalDefine.CommonHero.MAX);
        m_PEPILeftBtn = windowBG.Find("LeftButton");
        m_PEPIRightBtn = windowBG.Find("RightButton");

        #endregion
        
        #region [ ProgressOurPcInfoWindow ]
        m_SubWindows[(int)SubWindowType.ProgressOurPcInfo] = root.Find("ProgressOurPcInfoWindow");
        windowBG = m_SubWindows[(int)SubWindowType.ProgressOurPcInfo].Find("WindowBG");
        m_POPIPcNameLabel = windowBG.Find("TitleFrame/PcNameLabel").GetComponent<UILabel>();
        m_POPIPcScoutBtn = windowBG.Find("ScoutBtn").GetComponent<UIButton>();
        // Both sprites are saved so the scout button can be switched between its disabled look and
        // its normal look per member in OpenProgressOurPcInfoWindow.
        m_POPIPcScoutBtnSprite[0] = m_POPIPcScoutBtn.disabledSprite;
        m_POPIPcScoutBtnSprite[1] = m_POPIPcScoutBtn.normalSprite;

        // The prefab names the rows AttackInfo1 to AttackInfo3, so row i uses the name i + 1.
        for (int i = 0; i < (int)Property.AttackCntMax; ++i)
        {
            Transform attackInfo = windowBG.Find(string.Format("AttackInfo{0}", i + 1));
            m_POPIEnemyPcNameLabel[i] = attackInfo.Find("PcNameLabel").GetComponent<UILabel>();
            m_POPIDamagePercentLabel[i] = attackInfo.Find("DamagePercentLabel").GetComponent<UILabel>();
            m_POPIStarMark[i] = new StarMark();
            m_POPIStarMark[i].Init(attackInfo);
            m_POPIReplayKey[i] = attackInfo.Find("RelpalyBtn").GetComponent<UI_Data>();
            m_POPIDisabledBtn[i] = attackInfo.Find("DisabledBtn");
        }
        m_POPILeftBtn = windowBG.Find("LeftButton");
        m_POPIRightBtn = windowBG.Find("RightButton");

        #endregion

        #region [ ResultInfoWindow ]
        m_SubWindows[(int)SubWindowType.ResultInfo] = root.Find("ResultInfoWindow");
        windowBG = m_SubWindows[(int)SubWindowType.ResultInfo].Find("WindowBG");
        // Index 0 is our guild and index 1 the other guild, matching Versus.My and Versus.Other.
        Transform[] guilds = new Transform[(int)Versus.Max] { windowBG.Find("MyGuild"), windowBG.Find("OtherGuild") };
        for(int i = 0; i < (int)Versus.Max; ++i)
        {
            for(int j = 0; j < (int)GlobalDefine.CommonEmblem.MAX; ++j)
            {
                if(i == (int)Versus.My)
                {
                    // Emblem layers are found by the enum name of IconGuildEmblemKind, so the
                    // child names must equal those enum names.
                    m_RIOurGuildEmblemMark[j] = guilds[i].Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)j).ToString())).GetComponent<UISprite>();
                }
                else
                {
                    m_RIEnemyGuildEmblemMark[j] = guilds[i].Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)j).ToString())).GetComponent<UISprite>();
                }
            }
            m_RIGuildNameLabel[i] = guilds[i].Find("GuildNameLabel").GetComponent<UILabel>();
            m_RIGuildScoreLabel[i] = guilds[i].Find("GuildScoreLabel").GetComponent<UILabel>();
            m_RIStarScoreLabel[i] = guilds[i].Find("StarScoreLabel").GetComponent<UILabel>();
            m_RIWinScoreLabel[i] = guilds[i].Find("WinScoreLabel").GetComponent<UILabel>();
            m_RIAttackTotalCntLabel[i] = guilds[i].Find("AttackTotalCntLabel").GetComponent<UILabel>();
            m_RIAvarageDestroyLabel[i] = guilds[i].Find("AvarageDestroyLabel").GetComponent<UILabel>();
        }
        m_RIResultMark = windowBG.Find("ResultMark").GetComponent<UISprite>();
        m_RIWinRewardFrame = windowBG.Find("WinRewardFrame");
        m_RILoseRewardFrame = windowBG.Find("LoseRewardFrame");
        Transform winAddRewardFrame = m_RIWinRewardFrame.Find("WinAddRewardFrame");
        // Win rewards have two money marks (the battle reward and the additional reward) plus a
        // cash mark; the lose frame has one money mark.
        m_RIWinBattleMoneyMark.Init(m_RIWinRewardFrame.Find("BattelRewardFrame"));
        m_RIWinAddMoneyMark.Init(winAddRewardFrame);
        m_RILoseMoneyMark.Init(m_RILoseRewardFrame);
        m_RICashMark.Init(winAddRewardFrame, UIMark.Type.Cash);
        #endregion

        #region [ HelpWindow ]
        m_SubWindows[(int)SubWindowType.Help] = root.Find("HelpWindow");

        Transform tabFrame = m_SubWindows[(int)SubWindowType.Help].Find("WindowBG/TabFrame");
        for(int i = 0; i < (int)Property.HelpTabMax; ++i)
        {
            m_HelpToggle[i] = tabFrame.Find(string.Format("TabBtn{0}", i + 1)).GetComponent<UIToggle>();
        }

        #endregion

        #region [ BattleHistory ]
        m_SubWindows[(int)SubWindowType.BattleHistory] = root.Find("GuildWarBattleHistory");
        // The history window is hidden directly, because ActiveSubWindow only tweens it when it is
        // opened.
        m_SubWindows[(int)SubWindowType.BattleHistory].gameObject.SetActive(false);
        m_ScrollBar = m_SubWindows[(int)SubWindowType.BattleHistory].Find("BattleHistoryList/ScrollBar").GetComponent<UIProgressBar>();
        m_GridPoolBattleHistory = GridPool<BattleHistoryFrame>.CreateInstance(m_SubWindows[(int)SubWindowType.BattleHistory], "BattleHistoryList/HistoryPool", "BattleHistoryList/HistoryFrame", "BattleHistoryList/Scroll View/Grid", "BattleHistoryList/Scroll View");

        Transform trBattleHistory = m_SubWindows[(int)SubWindowType.BattleHistory].Find("BattleHistoryList");
        m_HistoryEmptyLabel = trBattleHistory.Find("EmptyText").gameObject;

        m_HistoryEmptyLabel.SetActive(false);

        #endregion
    }

    /// <summary>
    /// Sets the currency icons on every money mark in the sub windows; this runs from InitData,
    /// after Awake has built the marks.
    /// </summary>
    private void InitDataSubWindow()
    {
        m_PEPIMoneyMark.InitIcon();
        m_RIWinBattleMoneyMark.InitIcon();
        m_RIWinAddMoneyMark.InitIcon();
        m_RILoseMoneyMark.InitIcon();

        m_RICashMark.InitIcon();
    }

    /// <summary>
    /// SubWindowType.Max means no sub window is open.
    /// </summary>
    private SubWindowType OpenedSubWindowType { get; set; }
    /// <summary>
    /// The member the open sub window is about; -1 (CommInvalidPcNo is compared in the same places)
    /// means none.
    /// </summary>
    private long SelectedPcNo { get; set; }
    /// <summary>
    /// Number of supports the local player has already sent in this war, taken from the server in
    /// OpenApplyTowerUnitWindow.
    /// </summary>
    private sbyte UnitSupportCnt { get; set; }
    public ulong BestReplayKey { get; set; }
    /// <summary>
    /// Keeps at most one sub window open. Opening a different window closes the current one first;
    /// asking again for the one already open returns before any tween, so it stays as it is.
    /// Closing always resets the state to Max, and a type of Max skips the tween, which lets
    /// Callback_SubWindowClose run when nothing is open.
    /// </summary>
    private void ActiveSubWindow(SubWindowType subWindowType, bool active)
    {
        if (active)
        {
            if (OpenedSubWindowType != SubWindowType.Max)
            {
                if (subWindowType == OpenedSubWindowType) { return; }
                ActiveSubWindow(OpenedSubWindowType, false);
            }

            OpenedSubWindowType = subWindowType;
        }
        else
            OpenedSubWindowType = SubWindowType.Max;

        if (SubWindowType.Max != subWindowType && m_SubWindows[(int)subWindowType])
            StartTweenAlpha(m_SubWindows[(int)subWindowType].gameObject, active);
    }

    /// <summary>
    /// Rebuilds the cached tower unit list from the first PcBarrackCnt entries, skipping empty
    /// entries with TID 0. The array must hold at least that many entries.
    /// </summary>
    public void RefreshTowerUnits(GuildTowerUnit[] towerUnits)
    {
        m_TowerUnits.Clear();

        for(int i = 0; i < GlobalDefine.PcBarrackCnt; ++i)
        {
            if(0 == towerUnits[i]._Tid) { continue; }

            m_TowerUnits.Add(towerUnits[i]);
        }
    }

    /// <summary>
    /// The support info request is skipped when SelectedPcNo is unknown or already fully supported.
    /// </summary>
    public void SendGuildWarUnitSupportInfo()
    {
        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(SelectedPcNo);

        if(null == guildWarMember) { return; }

        if (guildWarMember._FullSupported)
        {
            return;
        }

        GameMgr.Network.SendGuildWarUnitSupportInfo((int)DestinationType.World, SelectedPcNo);
    }

    /// <summary>
    /// heroTIDs must hold at least CommonHero.MAX entries. The left and right arrows are shown only
    /// when GetGuildMemberPcNo finds a neighbour in that direction.
    /// </summary>
    public void OpenReadyEnemyPcInfoWindow(long pcNo, uint[] herosTIDs)
    {
        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(pcNo);
        
        if(null == guildWarMember)
        {
            return;
        }

        // The window is opened before SelectedPcNo changes; ActiveSubWindow does not read the
        // selection.
        ActiveSubWindow(SubWindowType.ReadyEnemyPcInfo, true);
        SelectedPcNo = pcNo;

        m_REPIEnemyPcNameLabel.text = guildWarMember._PcName;
        for (int i = 0; i < (int)GlobalDefine.CommonHero.MAX; ++i)
        {
            m_REPIHeroMark.SetHeroInfo(i, herosTIDs[i]);
        }

        MoveToPcNo(pcNo);

        UtilGameObject.SetActive(m_REPIRightBtn.gameObject, (GetGuildMemberPcNo(pcNo, true) != GlobalDefine.CommInvalidPcNo));
        UtilGameObject.SetActive(m_REPILeftBtn.gameObject, (GetGuildMemberPcNo(pcNo, false) != GlobalDefine.CommInvalidPcNo));
    }

    /// <summary>
    /// Fills the Ready-phase window for a member of our guild from m_TowerUnits. RefreshTowerUnits
    /// is expected to have filled that list for pcNo before this call.
    /// </summary>
    public void OpenReadyOurPcInfoWindow(long pcNo, uint[] herosTIDs, sbyte unitRcv, sbyte unitRcvMax)
    {
        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(pcNo);
        
        if(null == guildWarMember)
        {
            return;
        }

        ActiveSubWindow(SubWindowType.ReadyOurPcInfo, true);
        SelectedPcNo = pcNo;
        
        // 플레이어 이름
        m_ROPILevelPcNameLabel.text = guildWarMember._PcName;

        for (int i = 0; i < (int)GlobalDefine.CommonHero.MAX; ++i)
        {
            m_ROPIHeroMark.SetHeroInfo(i, herosTIDs[i]);
        }
        
        // 타워 유닛
        m_ROPIApplyUnitCntLabel.text = UIMgr.GetString("MSG_BATTLE_GUILDWAR_UNITREQ", unitRcv, unitRcvMax);

        // The grid is cleared and rebuilt on each call, so reopening never adds duplicate rows.
        m_GridPoolApplyTowerUnitSlot.ClearGrid(false);

        for(int i = 0; i < m_TowerUnits.Count; ++i)
        {
            if(0 == m_TowerUnits[i]._Tid) { continue; }

            CloneApplyUnitSlot curSlot = m_GridPoolApplyTowerUnitSlot.GetFrameInstance();
            curSlot.Init(i, pcNo, m_TowerUnits[i]);
            m_GridPoolApplyTowerUnitSlot.AddToGrid(curSlot);
        }

        m_GridPoolApplyTowerUnitSlot.RefreshGrid();

        bool isMe = GameMgr.PcOwn.IsMe(pcNo);

        // MyPc and OurPc are alternative button groups: one for the local player's own window, one
        // for other members.
        UtilGameObject.SetActive(m_MyPc.gameObject, isMe);
        UtilGameObject.SetActive(m_OurPc.gameObject, !isMe);

        MoveToPcNo(pcNo);

        UtilGameObject.SetActive(m_ROPIRightBtn.gameObject, (GetGuildMemberPcNo(pcNo, true) != GlobalDefine.CommInvalidPcNo));
        UtilGameObject.SetActive(m_ROPILeftBtn.gameObject, (GetGuildMemberPcNo(pcNo, false) != GlobalDefine.CommInvalidPcNo));
    }

    /// <summary>
    /// Lists the local player's storage on the left and the units already supplied to SelectedPcNo
    /// on the right. pcNo is not read; the camera moves to SelectedPcNo.
    /// </summary>
    public void OpenApplyTowerUnitWindow(long pcNo, sbyte unitRcv, sbyte unitRcvMax, sbyte unitSupportCnt)
    {
        ActiveSubWindow(SubWindowType.ApplyTowerUnit, true);

        UnitSupportCnt = unitSupportCnt;
        m_ATGroupCnt.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", UnitSupportCnt, (byte)GameDefine.Command_GuildWarTowerUnitSupport.Cnt);

        m_GridPoolMyUnitSlots.ClearGrid(false);

        int i = 0;

        for (int j = 0; j < GameMgr.PcOwn.m_StorageList.Count; ++j)
        {
            StorageInfo storageInfo = GameMgr.PcOwn.m_StorageList[j];

            // Empty storage entries are skipped and i advances only for added slots, so each
            // slot's Index equals its position in the grid; Callback_ClickATCloneMyUnitSlot
            // depends on this.
            if(0 == storageInfo.m_Storage._Cnt) { continue; }
            
            CloneMyUnitSlot curSlot = m_GridPoolMyUnitSlots.GetFrameInstance();
            curSlot.Init(storageInfo, i);
            i += 1;
            m_GridPoolMyUnitSlots.AddToGrid(curSlot);
        }

        m_GridPoolMyUnitSlots.RefreshGrid();

        m_ATPersonCnt.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", unitRcv, unitRcvMax);

        m_GridPoolMyAppiedUnitSlots.ClearGrid(false);
        
        for (int j = 0; j < m_TowerUnits.Count; ++j)
        {
            CloneAppliedUnitSlot curSlot = m_GridPoolMyAppiedUnitSlots.GetFrameInstance();
            curSlot.Init(m_TowerUnits[j], j);
            m_GridPoolMyAppiedUnitSlots.AddToGrid(curSlot);
        }

        m_GridPoolMyAppiedUnitSlots.RefreshGrid();

        MoveToPcNo(SelectedPcNo);
    }

    /// <summary>
    /// Applies one support change pushed by the server to the cached list of the selected receiver;
    /// changes for any other receiver are ignored. A negative _Cnt is a removal.
    /// </summary>
    public void UpdateApplyTowerUnitWindow(long supportPcNo, long receivePcNo, sbyte unitRcv, sbyte unitRcvMax, GuildTowerUnit guildTowerUnit)
    {
        if(receivePcNo != SelectedPcNo) { return; }
        
        // Entries are matched on both TID and level, so the same unit type at two levels stays as
        // two entries.
        GuildTowerUnit towerUnit = m_TowerUnits.Find((GuildTowerUnit n) =>
        {
            if(n._Lv == guildTowerUnit._Lv
                && n._Tid == guildTowerUnit._Tid)
            {
                return true;
            }

            return false;
        });

        // Works on a copy, so UnitSupportCnt itself changes only when the ApplyTowerUnit window is
        // reopened below with the incremented value.
        sbyte unitSupportCnt = UnitSupportCnt;

        // 내가 요청한것
        if(supportPcNo == GameMgr.PcOwn.PcNo) { unitSupportCnt += 1; }

        if(null == towerUnit)
        {
            m_TowerUnits.Add(guildTowerUnit);
        }
        else
        {
            towerUnit._Cnt += guildTowerUnit._Cnt;
        }

        // A removal that brings the matched entry to exactly zero drops it from the list.
        if(0 > guildTowerUnit._Cnt && 0 == towerUnit._Cnt)
        {
            m_TowerUnits.Remove(towerUnit);
        }

        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(receivePcNo);

        if(null != guildWarMember)
        {
            // 미비 추가
            if(unitRcvMax - unitRcv < 2)
            {
                guildWarMember._FullSupported = true;
            }
            else
            {
                guildWarMember._FullSupported = false;
            }

            // Only our side's markers (index 0, Versus.My) can show the support mark, so only they
            // are refreshed.
            for(int i = 0; GameMgr.Guild.GuildWarMemberCntPerGuild > i; ++i)
            {
                if(m_GuildMember[0, i].PcNo != receivePcNo) { continue; }

                m_GuildMember[0, i].RefreshSendTowerUnitMark(GetGuildWarStateType());
            }
        }

        // Only the window currently open is redrawn; for any other window the cached list is
        // updated silently.
        switch (OpenedSubWindowType)
        {
            case SubWindowType.ApplyTowerUnit:
            {
                OpenApplyTowerUnitWindow(receivePcNo, unitRcv, unitRcvMax, unitSupportCnt);
                break;
            }
            case SubWindowType.ReadyOurPcInfo:
            {
                m_ROPIApplyUnitCntLabel.text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", unitRcv, unitRcvMax);

                m_GridPoolApplyTowerUnitSlot.ClearGrid(false);

                for(int i = 0; i < m_TowerUnits.Count; ++i)
                {
                    if(0 == m_TowerUnits[i]._Tid) { continue; }

                    CloneApplyUnitSlot curSlot = m_GridPoolApplyTowerUnitSlot.GetFrameInstance();
                    curSlot.Init(i, receivePcNo, m_TowerUnits[i]);
                    m_GridPoolApplyTowerUnitSlot.AddToGrid(curSlot);
                }

                m_GridPoolApplyTowerUnitSlot.RefreshGrid();
                break;
            }
        }
    }

    /// <summary>
    /// bestReplayKey 0 means nobody has attacked this enemy yet; the name, the percentage and the
    /// replay button are then hidden, and a zero-star mark and the disabled button are shown.
    /// </summary>
    public void OpenProgressEnemyPcInfoWindow(long pcNo, uint[] heroTIDs, ulong[] rewardMoneies, ulong bestReplayKey, string bestPcNm, float bestDestroyRate)
    {
        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(pcNo);
        
        if(null == guildWarMember)
        {
            return;
        }

        ActiveSubWindow(SubWindowType.ProgressEnemyPcInfo, true);
        SelectedPcNo = pcNo;
        BestReplayKey = bestReplayKey;
        bool hasBattleRecord = (BestReplayKey != 0) ? true : false;

        m_PEPIPcNameLabel.text = guildWarMember._PcName;
        if (hasBattleRecord)
        {
            m_PEPIOurPcNameLabel.text = bestPcNm;
            // A destroy rate of 0 to 1 is shown as a percentage with two decimals, so 0.734
            // becomes 73.40.
            m_PEPIDamagePercentLabel.text = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(bestDestroyRate * 100.0f, 2));
            m_PEPIStarMark.SetDestroyPercent(bestDestroyRate);
        }
        else
        {
            m_PEPIStarMark.SetDestroyPercent(0.0f);
        }

        UtilGameObject.SetActive(m_PEPIOurPcNameLabel.gameObject, hasBattleRecord);
        UtilGameObject.SetActive(m_PEPIDamagePercentLabel.gameObject, hasBattleRecord);
        UtilGameObject.SetActive(m_PEPIRelpalyBtn.gameObject, hasBattleRecord);
        UtilGameObject.SetActive(m_PEPIDisableBtn.gameObject, !hasBattleRecord);

        for (int i = 0; i < GlobalDefine.CommCostTypeCnt; ++i)
        {
            m_PEPIMoneyMark.SetMoneyValues(rewardMoneies);
        }
        for (int i = 0; i < (int)GlobalDefine.CommonHero.MAX; ++i)
        {
            m_PEPIHeroMark.SetHeroInfo(i, heroTIDs[i]);
        }

        MoveToPcNo(pcNo);

        UtilGameObject.SetActive(m_PEPIRightBtn.gameObject, (GetGuildMemberPcNo(pcNo, true) != GlobalDefine.CommInvalidPcNo));
        UtilGameObject.SetActive(m_PEPILeftBtn.gameObject, (GetGuildMemberPcNo(pcNo, false) != GlobalDefine.CommInvalidPcNo));
    }

    /// <summary>
    /// Fills the three rows for a member of our guild: atkResult[0] and atkResult[1] are their
    /// attacks, and defResult is the attack they suffered. Every row is reset first, so a row whose
    /// opponent is unknown stays empty with its disabled button shown.
    /// </summary>
    public void OpenProgressOurPcInfoWindow(long pcNo, GuildWarBattleSimpleResult[] atkResult, GuildWarBattleSimpleResult defResult)
    {
        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(pcNo);
        
        if(null == guildWarMember)
        {
            return;
        }

        ActiveSubWindow(SubWindowType.ProgressOurPcInfo, true);
        SelectedPcNo = pcNo;

        for (int i = 0; i < (int)Property.AttackCntMax; ++i)
        {
            m_POPIEnemyPcNameLabel[i].text = string.Empty;
            m_POPIDamagePercentLabel[i].text = string.Empty;
            m_POPIStarMark[i].SetDestroyPercent(0.0f);
            m_POPIReplayKey[i].m_UInt64 = 0;
            UtilGameObject.SetActive(m_POPIReplayKey[i].gameObject, false);
            UtilGameObject.SetActive(m_POPIDisabledBtn[i].gameObject, true);
        }

        m_POPIPcNameLabel.text = guildWarMember._PcName;

        // A player cannot scout themselves, so on their own window the button shows the disabled
        // sprite and stops responding.
        if(GameMgr.PcOwn.IsMe(SelectedPcNo))
        {
            m_POPIPcScoutBtn.normalSprite = m_POPIPcScoutBtnSprite[0];
            m_POPIPcScoutBtn.enabled = false;
        }
        else
        {
            m_POPIPcScoutBtn.normalSprite = m_POPIPcScoutBtnSprite[1];
            m_POPIPcScoutBtn.enabled = true;
        }

        // Stops one short of AttackCntMax because the last row is reserved for defResult.
        for (int i = 0; i < (int)Property.AttackCntMax - 1; ++i)
        {
            guildWarMember = GameMgr.Guild.GetGuildWarMember(atkResult[i]._PcNo);

            if(null == guildWarMember)
            {
                continue;
            }

            m_POPIEnemyPcNameLabel[i].text = guildWarMember._PcName;
            m_POPIDamagePercentLabel[i].text = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(atkResult[i]._DestroyRate * 100.0f, 2));
            m_POPIStarMark[i].SetDestroyPercent(atkResult[i]._DestroyRate);
            m_POPIReplayKey[i].m_UInt64 = atkResult[i]._BattleInfoKey;
            m_POPIReplayKey[i].m_Int64 = atkResult[i]._PcNo;
            UtilGameObject.SetActive(m_POPIReplayKey[i].gameObject, true);
            UtilGameObject.SetActive(m_POPIDisabledBtn[i].gameObject, false);
        }

        guildWarMember = GameMgr.Guild.GetGuildWarMember(defResult._PcNo);

        if(null != guildWarMember)
        {
            int defenceIndex = (int)Property.AttackCntMax - 1;
            m_POPIEnemyPcNameLabel[defenceIndex].text = guildWarMember._PcName;
            m_POPIDamagePercentLabel[defenceIndex].text = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(defResult._DestroyRate * 100.0f, 2));
            m_POPIStarMark[defenceIndex].SetDestroyPercent(defResult._DestroyRate);
            m_POPIReplayKey[defenceIndex].m_UInt64 = defResult._BattleInfoKey;
            m_POPIReplayKey[defenceIndex].m_Int64 = defResult._PcNo;
            UtilGameObject.SetActive(m_POPIReplayKey[defenceIndex].gameObject, true);
            UtilGameObject.SetActive(m_POPIDisabledBtn[defenceIndex].gameObject, false);
        }

        MoveToPcNo(pcNo);

        UtilGameObject.SetActive(m_POPIRightBtn.gameObject, (GetGuildMemberPcNo(pcNo, true) != GlobalDefine.CommInvalidPcNo));
        UtilGameObject.SetActive(m_POPILeftBtn.gameObject, (GetGuildMemberPcNo(pcNo, false) != GlobalDefine.CommInvalidPcNo));
    }

    public void OpenResultInfoWindow()
    {
        ActiveSubWindow(SubWindowType.ResultInfo, true);
    }

    /// <summary>
    /// Fills the result window from CurGuildWarResult and decides win, lose or draw locally.
    /// </summary>
    public void RefreshResultInfoWindow()
    {
        GuildWarScore[] scores = new GuildWarScore[(int)Versus.Max] { GameMgr.Guild.CurGuildWarResult._MyScore, GameMgr.Guild.CurGuildWarResult._EnemyScore };

        for(int i = 0; i < (int)Versus.Max; ++i)
        {
            // 점수
            m_RIGuildNameLabel[i].text = scores[i]._Guild._GuildNm;
            if (i == (int)Versus.My)
                GameMgr.Guild.SetGuildEmblem(scores[i]._Guild._Emblem, m_RIOurGuildEmblemMark);
            else
                GameMgr.Guild.SetGuildEmblem(scores[i]._Guild._Emblem, m_RIEnemyGuildEmblemMark);
            m_RIGuildScoreLabel[i].text = UIMgr.GetString("MSG_BATTLE_GUILDWAR_GUILDWARPOINT", scores[i]._Point);
            // 별
            m_RIStarScoreLabel[i].text = scores[i]._Star.ToString();
            // 이김
            m_RIWinScoreLabel[i].text = scores[i]._WinCnt.ToString();
            // 공격횟수
            m_RIAttackTotalCntLabel[i].text = scores[i]._AttackCnt.ToString();
            // 평균마을파괴율
            m_RIAvarageDestroyLabel[i].text = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(scores[i]._AvgDestroyRate * 100.0f, 2));
        }

        // More stars wins. With equal stars, the average destroy rates are compared after both are
        // scaled by SecToMilliSec: equal scaled values give a draw, a lower rate loses, and a
        // higher rate keeps Win. For example, 5 stars each with averages 0.62 and 0.58 gives Win.
        GuildWarResult localResult = GuildWarResult.Win;

        if(scores[(int)Versus.My]._Star < scores[(int)Versus.Other]._Star)
        {
            localResult = GuildWarResult.Lose;
        }
        else if(scores[(int)Versus.My]._Star == scores[(int)Versus.Other]._Star)
        {
            if(scores[(int)Versus.My]._AvgDestroyRate * GlobalDefine.SecToMilliSec == scores[(int)Versus.Other]._AvgDestroyRate * GlobalDefine.SecToMilliSec)
            {
                localResult = GuildWarResult.Draw;
            }
            else if(scores[(int)Versus.My]._AvgDestroyRate < scores[(int)Versus.Other]._AvgDestroyRate)
            {
                localResult = GuildWarResult.Lose;
            }
        }
        
        switch(localResult)
        {
            case GuildWarResult.Win:
            {
                m_RIResultMark.spriteName = "WinMark";
                // The same outcome is also written to the two result sprites on the main screen's
                // End-phase panel.
                m_ResultSprite[(int)Versus.My].spriteName = "WinMark";
                m_ResultSprite[(int)Versus.Other].spriteName = "LoseMark";
                break;
            }
            case GuildWarResult.Lose:
            {
                m_RIResultMark.spriteName = "LoseMark";
                m_ResultSprite[(int)Versus.My].spriteName = "LoseMark";
                m_ResultSprite[(int)Versus.Other].spriteName = "WinMark";
                break;
            }
            case GuildWarResult.Draw:
            {
                m_RIResultMark.spriteName = "DrawMark";
                m_ResultSprite[(int)Versus.My].spriteName = "DrawMark";
                m_ResultSprite[(int)Versus.Other].spriteName = "DrawMark";
                break;
            }
        }

        // A draw counts as not winning, so it shows the lose reward frame.
        UtilGameObject.SetActive(m_RIWinRewardFrame.gameObject, GuildWarResult.Win == localResult);
        UtilGameObject.SetActive(m_RILoseRewardFrame.gameObject, (GuildWarResult.Win != localResult));

        // activeSelf reflects the SetActive calls just above, so exactly one of the two reward
        // frames is filled.
        if(m_RIWinRewardFrame.gameObject.activeSelf)
        {
            m_RIWinBattleMoneyMark.SetMoneyValues(GameMgr.Guild.CurGuildWarResult._RewardMoney);
            m_RIWinAddMoneyMark.SetMoneyValues(GameMgr.Guild.CurGuildWarResult._AddMoney, MoneyMark.Type.Plus);
            m_RICashMark.SetText(UIMgr.MakeCommaNum(GameMgr.Guild.CurGuildWarResult._AddCash));
        }

        if(m_RILoseRewardFrame.gameObject.activeSelf)
        {
            m_RILoseMoneyMark.SetMoneyValues(GameMgr.Guild.CurGuildWarResult._RewardMoney);
        }
    }

    public void OpenHelpWindow()
    {
        // 한번만 열고

        if(false == m_bInitHelpWindow)
        {
            Transform windowBG = m_SubWindows[(int)SubWindowType.Help].Find("WindowBG");

            for(int i = 0; i < (int)Property.HelpTabMax; ++i)
            {
                // Tab i uses DescFrame(i + 1)/ScrollView; each tab's description label is wired so
                // that dragging it scrolls its view.
                UIScrollView scrollView = windowBG.Find(string.Format("DescFrame{0}", i + 1) + "/ScrollView").GetComponent<UIScrollView>();
                
                if(null != scrollView)
                {
                    UIMgr.SetLabelDrag(scrollView, scrollView.transform.Find("DescLabel").GetComponent<UILabel>());
                }
            }

            m_bInitHelpWindow = true;
        }

        ActiveSubWindow(SubWindowType.Help, true);
    }

    /// <summary>
    /// Reuses the cached history when it was fetched before and the cache holds an entry for this
    /// war; otherwise it asks the server.
    /// </summary>
    public void OpenGuildWarBattleHistory()
    {
        if (true == GameMgr.Guild.m_bSendGuildWarBattleHistory)
        {
            if (true == GameMgr.Guild.m_GuildWarBattleHistoryMap.ContainsKey(GuildWarKey))
            {
                RecvGuildWarBattleHistory(false);
                
                return;
            }
        }

        GameMgr.Network.SendGuildWarBattleHistory((int)DestinationType.World, GuildWarKey);
    }

    /// <summary>
    /// bServer is true when the data came from the server; only then is the "already fetched" flag
    /// set for OpenGuildWarBattleHistory.
    /// </summary>
    public void RecvGuildWarBattleHistory(bool bServer = true)
    {
        ActiveSubWindow(SubWindowType.BattleHistory, true);

        // The grid is cleared with true here and in CloseGuildWarBattleHistry, unlike the other
        // grids in this class, which are cleared with false.
        m_GridPoolBattleHistory.ClearGrid(true);

        GuildMgr.GuildWarBattleHistoryInfo histories = null;
        if (GameMgr.Guild.m_GuildWarBattleHistoryMap.TryGetValue(GuildWarKey, out histories) == true)
        {
            for (int i = 0; i < histories.m_HistoryList.Count; ++i)
            {
                BattleHistoryFrame cur = m_GridPoolBattleHistory.GetFrameInstance();
                cur.Init(histories.m_HistoryList[i]);
                m_GridPoolBattleHistory.AddToGrid(cur);
            }
        }
        // Resets the list to its start each time it is filled.
        m_ScrollBar.value = 0;
        m_GridPoolBattleHistory.ScrollView.UpdatePosition();

        if (m_GridPoolBattleHistory.GridCount == 0)
            m_HistoryEmptyLabel.SetActive(true);
        else
            m_HistoryEmptyLabel.SetActive(false);

        if (true == bServer)
        {
            GameMgr.Guild.m_bSendGuildWarBattleHistory = true;
        }
    }
    
    /// <summary>
    /// Safe to call before Awake has built the history pool, because of the null check below.
    /// </summary>
    public void CloseGuildWarBattleHistry()
    {
        ActiveSubWindow(SubWindowType.BattleHistory, false);

        if (null != m_GridPoolBattleHistory)
            m_GridPoolBattleHistory.ClearGrid(true);
    }

    /// <summary>
    /// The war this screen shows. When it differs from the manager's current war, the screen treats
    /// that war as finished.
    /// </summary>
    public ulong GuildWarKey { get; set; }

    /// <summary>
    /// Returns End for any war other than the current one; otherwise it returns the manager's live
    /// state.
    /// </summary>
    public GuildWarStateType GetGuildWarStateType()
    {
        if(GuildWarKey != GameMgr.Guild.GuildWarKey)
        {
            return GuildWarStateType.End;
        }
        
        return GameMgr.Guild.GuildWarState;
    }

    /// <summary>
    /// Total attacks a guild can make: members per guild times the attack limit per member. For
    /// example, 10 members with 2 attacks each gives 20.
    /// </summary>
    private int GetTotalBattleMax()
    {
        return GameMgr.Guild.GuildWarMemberCntPerGuild * (int)GameMgr.GameOption.GetContentsOption(ContentsOption.GuildWarAttackCountMax);
    }

    /// <summary>
    /// True only while RefreshAll runs Close and Open back to back.
    /// </summary>
    private bool m_AllRefresh = false;
    /// <summary>
    /// The last phase whose start banner was played; Open plays the banner again only when the
    /// phase differs from it.
    /// </summary>
    private GuildWarStateType m_beforeGuildWarState = GuildWarStateType.End;

    /// <summary>
    /// Builds the map. It caches the map images, creates one marker per slot for each side and
    /// anchors each marker under its map image, then caches the score board and the sub windows.
    /// </summary>
    private void Awake()
    {
        Init("UIBattleGuildWar");

        #region Map Initialize

        Transform worldMapScrollView = m_ScreenArea.Find("WorldMapScrollView");
        Transform cloneGuildMember = worldMapScrollView.Find("CloneGuildMember");
        Transform worldMapStartImage = worldMapScrollView.Find("WorldMapImgC");

        UtilGameObject.SetActive(m_RecommenderLabel.gameObject, false);

        for (int j = 0; j < (int)Versus.Max; ++j)
        {
            // Both sides share the centre image at index 0.
            m_WorldMapImage[j, 0] = worldMapStartImage.GetComponent<UISprite>();
            for (int i = 1; i < (int)Property.MapMax; ++i)
            {
                string name = string.Empty;
                if (j == (int)Versus.My)
                    name = string.Format("WorldMapImgL{0}", i);
                else
                    name = string.Format("WorldMapImgR{0}", i);
                Transform worldMapImage = worldMapScrollView.Find(name);
                m_WorldMapImage[j, i] = worldMapImage.GetComponent<UISprite>();
            }

            m_WorldMapEndImage[j] = worldMapScrollView.Find(j == (int)Versus.My ? "WorldMapImgLE" : "WorldMapImgRE").GetComponent<UISprite>();
        }
        // Markers are anchored under children named "1", "2", … on our side and "O1", "O2", … on
        // the enemy side. Searching starts at the centre image; when the current image has no
        // anchor with that name, the search moves to the next image, so each image holds a run of
        // consecutive slots.
        for (int j = 0; j < (int)Versus.Max; ++j)
        {
            int worldMapPosIndex = 0;
            for (byte i = 0; i < GlobalDefine.MaxGuildWarMember; ++i)
            {
                m_GuildMember[j, i] = new CloneGuildMember(cloneGuildMember.gameObject);

                string findname = string.Empty;
                if (j == (int)Versus.Other)
                {
                    findname = string.Format("O{0}", i + 1);
                }
                else
                {
                    findname = string.Format("{0}", i + 1);
                }

                Transform findTr = m_WorldMapImage[j, worldMapPosIndex].transform.Find(findname);
                if (findTr == null)
                {
                    ++worldMapPosIndex;
                    findTr = m_WorldMapImage[j, worldMapPosIndex].transform.Find(findname.ToString());
                }
                // Each marker is placed at its anchor with unit scale and zero offset, so the
                // anchor alone decides its position on the map.
                m_GuildMember[j, i].GetRoot().parent = findTr;
                m_GuildMember[j, i].GetRoot().localScale = Vector3.one;
                m_GuildMember[j, i].GetRoot().localPosition = Vector3.zero;
            }
        }
        #endregion

        UtilGameObject.SetActive(m_FirstEffect.gameObject, false);
        UISprite trainBoostIcon = m_TrainBoostBtn.Find("Sprite").GetComponent<UISprite>();
        // The train boost button shows the gem currency icon.
        GameMgr.Icon.SetIcon(trainBoostIcon, IconResourceKind.GemPC, 0);
        UtilGameObject.SetActive(m_TrainBtn.gameObject, false);
        UtilGameObject.SetActive(m_TrainBoostBtn.gameObject, false);
        UtilGameObject.SetActive(m_BattleLogBtn.gameObject, false);
        UtilGameObject.SetActive(m_RewardFrame.gameObject, false);
        UtilGameObject.SetActive(m_ReadyInfo.gameObject, false);
        UtilGameObject.SetActive(m_ResultInfo.gameObject, false);

        Transform worldFloatWindow = m_ScreenArea.Find("WorldFloatWindow");
        Transform scoreBoard = worldFloatWindow.Find("ScoreBoardBG");
        // Score board entries and the End-phase result panel entries are paired by Versus index.
        Transform[] guilds = new Transform[(int)Versus.Max] { scoreBoard.Find("MyGuild"), scoreBoard.Find("OtherGuild") };
        Transform[] resultWindowGuilds = new Transform[(int)Versus.Max] { m_ResultInfo.Find("MyGuild"), m_ResultInfo.Find("OtherGuild") };
        for (int j = 0; j < (int)Versus.Max; ++j)
        {
            for (int i = 0; i < (int)GlobalDefine.CommonEmblem.MAX; ++i)
            {
                if (j == (int)Versus.My)
                {
                    m_OurGuildEmblemMark[i] = guilds[j].Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
                }
                else
                {
                    m_EnemyGuildEmblemMark[i] = guilds[j].Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
                }
            }
            m_GuildNameLabel[j] = guilds[j].Find("GuildNameLabel").GetComponent<UILabel>();
            m_BattleCountLabel[j] = guilds[j].Find("BattleCountLabel").GetComponent<UILabel>();
            m_Star[j] = guilds[j].Find("Star");
            m_StarCntLabel[j] = guilds[j].Find("StarCntLabel").GetComponent<UILabel>();
            m_ResultSprite[j] = resultWindowGuilds[j].Find("Result").GetComponent<UISprite>();
        }
        
        m_MoneyMark.Init(scoreBoard.Find("RewardFrame"));

        // The template is no longer needed once every slot has its own instance.
        GameObject.Destroy(cloneGuildMember.gameObject);

        AwakeSubWindow(m_ScreenArea.Find("WorldFloatWindow"));
    }

    private void OnDestroy()
    {
        Unload();
        UnregisterCallback();
    }

    private void Start()
    {
        RegisterCallback();
    }

    /// <summary>
    /// The remaining time text is refreshed every frame while it is shown. The recommender label is
    /// moved under the matching enemy marker's name each frame, so it follows the marker while the
    /// map scrolls.
    /// </summary>
    private void Update()
    {
        if(true == m_LeftTimeLabel.gameObject.activeSelf && null != GameMgr.Guild)
        {
            m_LeftTimeLabel.text = UIMgr.SecToTimeText(GameMgr.Guild.GuildWarRemainTime);
        }

        if(-1L != m_RecommenderPcNo)
        {
            for(byte i = 0; i < GameMgr.Guild.GuildWarMemberCntPerGuild; ++i)
            {
                if(m_GuildMember[(int)Versus.Other, i].PcNo != m_RecommenderPcNo) { continue; }

                Transform root = m_GuildMember[(int)Versus.Other, i].GetRoot();
                NGUIUtil.MoveWidgetByAlign(root.transform.Find("PcNameLabel"), (int)NGUIUtil.UIAlign.Bottom, m_RecommenderLabel.transform, (int)NGUIUtil.UIAlign.Middle, new Vector3(0, 0, -10));
            }
        }
    }

    /// <summary>
    /// Sets up what does not depend on the war state. The map camera gets an initial size from the
    /// pack length and MapSquarePixel, and Open resizes it later.
    /// </summary>
    public override void InitData()
    {
        base.InitData();

        SetFullscreenUI(true);
        MuteUIOpenCloseSound(true);

        m_UIMapCamera = GameMgr.ProcGame.m_3DUICamera_Map.GetComponent<UIMapCamera>();
        m_UIMapCamera.SetSize(UIMapCamera.UIType.GuildWar, new Vector2(GlobalDefine.GuildWarMapPackLengthPixel, MapSquarePixel));

        m_MoneyMark.InitIcon();
        GameMgr.Icon.SetIcon(m_ScoreCashIcon, ResourceType.Gem, 0);

        InitDataSubWindow();
    }

    /// <summary>
    /// Returns false when the content is switched off, when the state is not Ready, Progress or
    /// End, when the single parameter is not an AssetBundle, or when the base window refuses to
    /// open. During RefreshAll these checks, the atlas loading and base.Open are all skipped.
    /// </summary>
    public override bool Open(params object[] param)
    {
        // 컨텐츠가 열려있지 않은 상태이면
        if (false == GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.GuildRaid)) { return false; }

        GuildWarStateType guildWarState = GetGuildWarStateType();

        // 현재 상태가 Ready가 아니면
        if(false == m_AllRefresh)
        {
            if(GuildWarStateType.Ready != guildWarState
                && GuildWarStateType.Progress != guildWarState
                && GuildWarStateType.End != guildWarState)
            {
                return false;
            }

            // Atlases are loaded only when exactly one parameter is passed. An Open call without
            // parameters keeps whatever m_UIAtlas already holds.
            if(1 == param.Length)
            {
                AssetBundle tempAssetBundle = param[0] as AssetBundle;

                if(null == tempAssetBundle)
                {
                    return false;
                }

                // Builds "GuildWarUI1" and "GuildWarUI2" from the enum values and takes the
                // UIAtlas component of each loaded object.
                for(AtlasType i = AtlasType.GuildWarUI1; AtlasType.Max > i; ++i)
                {
                    UtilGameUI.m_StringBuilder.Length = 0;
                    UtilGameUI.m_StringBuilder.AppendFormat("GuildWarUI{0}", (int)i + 1);
                    GameObject obj = tempAssetBundle.LoadAsset<GameObject>(UtilGameUI.m_StringBuilder.ToString());
                    m_UIAtlas[(int)i] = obj.GetComponent<UIAtlas>();
                }
            }

            if(false == base.Open()) { return false; }

            if(null != GameMgr.ProcGame.m_MainUI) { GameMgr.ProcGame.m_MainUI.SetGuildRaidMode(true); }
        }

        // Every sub window and the current selection are reset on each open, including during
        // RefreshAll.
        for(int i = 0; i < (int)SubWindowType.Max; ++i)
        {
            UtilGameObject.SetActive(m_SubWindows[i].gameObject, false);
        }
        OpenedSubWindowType = SubWindowType.Max;
        SelectedPcNo = -1L;
        m_RecommenderPcNo = -1L;

        // A viewer outside both guilds is an observer; observers get the scout notice instead of
        // the my-position button, and no reward widgets.
        bool isObserver = false == GameMgr.Guild.IsGuildWarOurGuild(GameMgr.PcOwn.PcNo);

        #region 이펙트
        UtilGameObject.SetActive(m_FirstEffect.gameObject, false);

        // The phase banner plays once per phase change. m_beforeGuildWarState is updated only when
        // a text was chosen, so an unlisted state never counts as shown.
        if(m_beforeGuildWarState != guildWarState)
        {
            m_EffectStateLabel.text = string.Empty;

            switch (guildWarState)
            {
                case GuildWarStateType.Ready:
                    {
                        m_EffectStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_STEP_READY)");
                        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.GuildWarReadyStep, 0.1f);
                    }
                    break;
                case GuildWarStateType.Progress:
                    {
                        m_EffectStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_STEP_WAR)");
                        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.GuildWarBattleStep, 0.1f);
                    }
                    break;
                case GuildWarStateType.End:
                    {
                        m_EffectStateLabel.text = UIMgr.GetString("&(UI_GUILDWAR_GUIDE_STEP4)");
                    }
                    break;
            }

            if(0 < m_EffectStateLabel.text.Length)
            {
                UtilGameObject.SetActive(m_FirstEffect.gameObject, true);
                UIMgr.PlayTweenAnimation(m_FirstEffect.gameObject, true);
                m_beforeGuildWarState = guildWarState;
            }
        }
        #endregion

        // For each side, keeps the map image holding the last active member; the end image is
        // placed beyond it below.
        Transform[] teacherWindow = new Transform[(int)Versus.Max];
        for(int i = 0; i < (int)Versus.Max; ++i)
        {
            for(byte j = 0; j < (int)Property.MapMax; ++j)
            {
                // Every map image is reset to its atlas and hidden here; the member loop below
                // shows only the images that hold active members.
                m_WorldMapImage[i, j].atlas = m_UIAtlas[(int)AtlasType.GuildWarUI1];
                if (j == 0)
                {
                    m_WorldMapImage[i, j].spriteName = "GuildwarC";
                }
                else
                {
                    m_WorldMapImage[i, j].spriteName = (i == (int)Versus.Other) ? "GuildwarR" : "GuildwarL";
                }
                UtilGameObject.SetActive(m_WorldMapImage[i, j].gameObject, false);

                // The props under each map image are drawn from the second atlas.
                LinkPropAtlas(m_WorldMapImage[i, j].transform);
            }
            m_WorldMapEndImage[i].atlas = m_UIAtlas[(int)AtlasType.GuildWarUI1];
            m_WorldMapEndImage[i].spriteName = (i == (int)Versus.Other) ? "GuildwarRE" : "GuildwarLE";
            LinkPropAtlas(m_WorldMapEndImage[i].transform);

            for (byte j = 0; j < GlobalDefine.MaxGuildWarMember; ++j)
            {
                if(j < GameMgr.Guild.GuildWarMemberCntPerGuild)
                {
                    long pcNo = (i == (int)Versus.My) ? GameMgr.Guild.m_GuildWarOurMembers[j] : GameMgr.Guild.m_GuildWarEnemyMembers[j];
                    m_GuildMember[i, j].Init(pcNo, j, (i == (int)Versus.My) ? true : false, guildWarState);
                    m_GuildMember[i, j].SetActive(true);
                    // A marker's root is parented to an anchor, and the anchor to a map image, so
                    // parent.parent is the map image that must be visible.
                    teacherWindow[i] = m_GuildMember[i, j].GetRoot().parent.parent;
                    UtilGameObject.SetActive(teacherWindow[i].gameObject, true);
                } else
                {
                    m_GuildMember[i, j].SetActive(false);
                }
            }
        }
        int moveOffset = 765; // 이값은 바뀔 수 있다.
        for (int i = 0; i < (int)Versus.Max; ++i)
        {
            // The end image is placed moveOffset units past the last used image, toward our side
            // (negative x) for us and toward the enemy side for them. teacherWindow stays null for
            // a side when GuildWarMemberCntPerGuild is 0.
            Vector3 localpos = new Vector3(teacherWindow[i].transform.localPosition.x + ((i == (int)Versus.My) ? -moveOffset : moveOffset), 0, 0);
            m_WorldMapEndImage[i].transform.localPosition = localpos;
        }


        UtilGameObject.SetActive(m_ScoutNoticeLabel.gameObject, isObserver);
        UtilGameObject.SetActive(m_MyPosBtn.gameObject, ! isObserver);

        // The centre mark and the battle log button appear in every phase except Ready.
        UtilGameObject.SetActive(m_CenterMark.gameObject, guildWarState != GuildWarStateType.Ready);
        UtilGameObject.SetActive(m_BattleLogBtn.gameObject, guildWarState != GuildWarStateType.Ready);
        UtilGameObject.SetActive(m_RewardFrame.gameObject, false);
        UtilGameObject.SetActive(m_ReadyInfo.gameObject, false);
        UtilGameObject.SetActive(m_ResultInfo.gameObject, false);
        UtilGameObject.SetActive(m_AttckCountLabel.gameObject, false);
        UtilGameObject.SetActive(m_ResultBtn.gameObject, false);
        UtilGameObject.SetActive(m_TimeLabel.gameObject, false);
        UtilGameObject.SetActive(m_LeftTimeLabel.gameObject, false);
            
        for (int i = 0; i < (int)Versus.Max; ++i)
        {            
            UtilGameObject.SetActive(m_Star[i].gameObject, false);
            UtilGameObject.SetActive(m_StarCntLabel[i].gameObject, false);
            m_GuildNameLabel[i].text = (i == (int)Versus.My) ? ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNm : GameMgr.Guild.GuildWarEnemyGuildInfo._GuildNm;
        }

        GameMgr.Guild.SetGuildEmblem(((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._Emblem, m_OurGuildEmblemMark);
        GameMgr.Guild.SetGuildEmblem(GameMgr.Guild.GuildWarEnemyGuildInfo._Emblem, m_EnemyGuildEmblemMark);
        
        switch(guildWarState)
        {
            case GuildWarStateType.End:
                {
                    // In End the result is requested from the server, and the result widgets and
                    // the button that opens the result window are shown.
                    GameMgr.Network.SendGuildWarResult((int)DestinationType.World, GuildWarKey);

                    for(int i = 0; i < (int)Versus.Max; ++i)
                    {
                        UtilGameObject.SetActive(m_ResultSprite[i].gameObject, true);
                    }
                    UtilGameObject.SetActive(m_ResultInfo.gameObject, true);
                    UtilGameObject.SetActive(m_ResultBtn.gameObject, true);
                    UtilGameObject.SetActive(m_RecommenderLabel.gameObject, false);
                    RefreshStarAndBattleCnt();
                }
                break;
            case GuildWarStateType.Ready:
                {
                    UtilGameObject.SetActive(m_TimeLabel.gameObject, true);
                    UtilGameObject.SetActive(m_LeftTimeLabel.gameObject, true);
                    UtilGameObject.SetActive(m_ReadyInfo.gameObject, true);
                    UtilGameObject.SetActive(m_RecommenderLabel.gameObject, false);
                    // In Ready no attacks have happened yet, so both counters show the total
                    // attack limit alone.
                    int totalBattleCnt = GetTotalBattleMax();

                    for(int i = 0; i < (int)Versus.Max; ++i)
                    {
                        m_BattleCountLabel[i].text = totalBattleCnt.ToString();
                    }
                }
                break;
            case GuildWarStateType.Progress:
                {
                    UtilGameObject.SetActive(m_TimeLabel.gameObject, true);
                    UtilGameObject.SetActive(m_LeftTimeLabel.gameObject, true);
                    UtilGameObject.SetActive(m_RewardFrame.gameObject, !isObserver);
                    UtilGameObject.SetActive(m_AttckCountLabel.gameObject, !isObserver);

                    // The attack counter and the recommender depend on the local player having a
                    // member record in this war.
                    GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(GameMgr.PcOwn.PcNo);
                    
                    if(null != guildWarMember)
                    {
                        m_AttckCountLabel.text = UIMgr.GetString("MSG_BATTLE_GUILDWAR_ATTACKCOUNT", guildWarMember._AttackRemainCnt);
                        UtilGameObject.SetActive(m_AttckCountLabel.gameObject, true);

                        FindRecommender();
                    }
                    RefreshStarAndBattleCnt();

                    for(int i = 0; i < (int)Versus.Max; ++i)
                    {
                        UtilGameObject.SetActive(m_Star[i].gameObject, true);
                        UtilGameObject.SetActive(m_StarCntLabel[i].gameObject, true);
                    }
                    if (!isObserver)
                    {
                        // Observers never request the win reward info, because their reward frame
                        // stays hidden.
                        GameMgr.Network.SendGuildWarWinRewardInfo((int)DestinationType.World, GameMgr.PcOwn.PcNo);
                    }
                }
                break;
        }

        // The camera's scroll width is the distance between the two end images, plus half a map
        // pack length, minus a fixed margin.
        int clientRed = (int)(m_WorldMapEndImage[(int)Versus.Other].transform.localPosition.x - m_WorldMapEndImage[(int)Versus.My].transform.localPosition.x + (GlobalDefine.GuildWarMapPackLengthPixelHalf) - GlobalDefine.RelativelyLittleSizeValue);
        m_UIMapCamera.SetSize(UIMapCamera.UIType.GuildWar, new Vector2(clientRed, 1024.0f));

        // The camera is switched on only for a real open; during RefreshAll it is already active,
        // and only its size and position are reset.
        if(false == m_AllRefresh)
        {
            m_UIMapCamera.ActiveCamera(UIMapCamera.UIType.GuildWar);
        }
        m_UIMapCamera.MoveCameraPos(Vector3.zero);

        // atan(1024 / (2·|z|)) is half the angle that spans 1024 units at the camera's distance;
        // dividing by π/360 turns the half angle in radians into the full angle in degrees. For
        // example, z = -512 gives atan(1) = π/4, which becomes 90 degrees.
        float cameraFov = Mathf.Atan(1024.0f / (2.0f * Mathf.Abs(GameMgr.ProcGame.m_3DUICamera_Map.transform.localPosition.z))) / (Mathf.PI / (180.0f * 2.0f)); // tan = 맞은편 / 밑변
        m_UIMapCamera.SetRangeCameraFOV(UIMapCamera.UIType.GuildWar, cameraFov, cameraFov);

        return true;
    }

    /// <summary>
    /// During RefreshAll only the sub windows and the history are closed, so base.Close, the main
    /// UI mode switch, the camera and Unload are all skipped. Otherwise the base window closes
    /// without its alpha tween, and the tween flag is restored on both the failure path and the
    /// success path.
    /// </summary>
    public override bool Close()
    {
        if (false == m_AllRefresh)
        {
            m_UseAlphaTween = false;
            if (false == base.Close())
            {
                m_UseAlphaTween = true;

                return false;
            }

            if(null != GameMgr.ProcGame && null != GameMgr.ProcGame.m_MainUI)
            {
                GameMgr.ProcGame.m_MainUI.SetGuildRaidMode(false);
            }

            if (m_bInit)
            {
                m_UIMapCamera.DeactiveCamera();
            }

            Unload();
        }

        ActiveSubWindow(OpenedSubWindowType, false);

        CloseGuildWarBattleHistry();

        if (false == m_AllRefresh) { m_UseAlphaTween = true; }

        return true;
    }

    /// <summary>
    /// After a battle the window is reopened by name so that it redraws with the new data.
    /// </summary>
    public override void onBattleEnd()
    {
        // 한번 창을 내려야함
        GameMgr.UI.Open(m_Name);
    }
    /// <summary>
    /// The cost label is updated only when the boost button is visible.
    /// </summary>
    public void SetShowTrainBtn(bool trainBtn, bool boostBtn, uint needCash, uint needCashDiscount)
    {
        UtilGameObject.SetActive(m_TrainBtn.gameObject, trainBtn);
        UtilGameObject.SetActive(m_TrainBoostBtn.gameObject, boostBtn);

        if (boostBtn)
            UIMgr.SetCashLabel(m_TrainBoostCost, needCash, needCashDiscount, GlobalValue.LABEL_WHITE);
    }

    /// <summary>
    /// Treats the two member lists as one row across the map: our members from the last to the
    /// first, then the enemy members from the first to the last. "next" moves right along that row
    /// and "previous" moves left. For example, with our list [A, B, C] and the enemy list [X, Y,
    /// Z], next goes C → B → A → X → Y → Z. It returns CommInvalidPcNo at either end of the row.
    /// </summary>
    public long GetGuildMemberPcNo(long pcNo, bool next)
    {
        bool isMyGuild = false;
        List<long> members = new List<long>();
        // The enemy check runs second, so a PcNo in both lists is treated as an enemy.
        if (GameMgr.Guild.m_GuildWarOurMembers.Exists((long n) => { return n == pcNo; }))
        {
            members = GameMgr.Guild.m_GuildWarOurMembers;
            isMyGuild = true;
        }
        if (GameMgr.Guild.m_GuildWarEnemyMembers.Exists((long n) => { return n == pcNo; }))
        {
            members = GameMgr.Guild.m_GuildWarEnemyMembers;
        }

        for (int i = 0; i < members.Count; i++)
        {
            if (false == (members[i] == pcNo))
                continue;
            if (next)
            {
                if (isMyGuild)
                {
                    if (i - 1 >= 0)
                    {
                        return members[i - 1];
                    }
                }
                else
                {
                    if (i + 1 < members.Count)
                    {
                        return members[i + 1];
                    }
                }
            }
            else
            {
                if (isMyGuild)
                {
                    if (i + 1 < members.Count)
                    {
                        return members[i + 1];
                    }
                }
                else
                {
                    if (i - 1 >= 0)
                    {
                        return members[i - 1];
                    }
                }
            }
        }
        // The row continues across the centre: next from our first member goes to the first enemy,
        // and previous from the first enemy goes to our first member.
        if(next == true && isMyGuild == true)
        {
            return GameMgr.Guild.m_GuildWarEnemyMembers[0];
        }
        if(next == false && isMyGuild == false)
        {
            return GameMgr.Guild.m_GuildWarOurMembers[0];
        }

        return GlobalDefine.CommInvalidPcNo;
    }
    /// <summary>
    /// Centres the camera horizontally on the member's marker. The position is the map image's
    /// local position plus the anchor's local position, with y and z set to 0. An unknown PcNo
    /// leaves the camera where it is.
    /// </summary>
    public void MoveToPcNo(long pcNo)
    {
        for (int j = 0; j < (int)Versus.Max; ++j)
        {
            for (int i = 0; i < GameMgr.Guild.GuildWarMemberCntPerGuild; ++i)
            {
                if (m_GuildMember[j, i].PcNo == pcNo)
                {
                    Transform root = m_GuildMember[j, i].GetRoot();
                    Vector3 destpos = root.parent.parent.localPosition + root.parent.localPosition;
                    destpos.y = 0;
                    destpos.z = 0;
                    m_UIMapCamera.MoveCameraPos(destpos);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Requests one member's info, choosing the packet by phase and by guild. The End phase sends
    /// nothing, so the arrows and marker clicks have no effect after the war.
    /// </summary>
    public void SendPacketByPcNo(long pcNo)
    {
        GuildMgr guildMgr = GameMgr.Guild;
        
        if(null == guildMgr)
        {
            return;
        }

        switch(GetGuildWarStateType())
        {
            case GuildWarStateType.Ready:
            {
                if(false == guildMgr.IsGuildWarOurGuild(pcNo))
                {
                    GameMgr.Network.SendGuildWarReadyEnemyMember((int)DestinationType.World, pcNo);
                }
                else
                {
                    GameMgr.Network.SendGuildWarReadyOurMember((int)DestinationType.World, pcNo);
                }
            }
            break;
            case GuildWarStateType.Progress:
            {
                if(false == guildMgr.IsGuildWarOurGuild(pcNo))
                {
                    GameMgr.Network.SendGuildWarProgressEnemyMember((int)DestinationType.World, pcNo);
                }
                else
                {
                    GameMgr.Network.SendGuildWarProgressOurMember((int)DestinationType.World, pcNo);
                }
            }
            break;
        }
    }
    /// <summary>
    /// Chooses the enemy to suggest to the local player, scanning enemy slots from the last to the
    /// first and skipping bases that are fully destroyed. The closest level above the player's
    /// level wins. If none is above, the first one at or below that level is taken. It stops early
    /// once a candidate is further above than the best one found.
    /// </summary>
    private void FindRecommender()
    {
        m_RecommenderPcNo = -1L;

        GuildWarMember guildWarMember = GameMgr.Guild.GetGuildWarMember(GameMgr.PcOwn.PcNo);

        if(null == guildWarMember)
        {
            return;
        }

        // With no attacks left there is no suggestion, and the label stays hidden.
        if(0 == guildWarMember._AttackRemainCnt)
        {
            return;
        }

        bool findResult = false;
        int findLvGap = int.MaxValue;

		// 높은레벨(리스트 끝 부터 살펴보자
        for(int i = GameMgr.Guild.GuildWarMemberCntPerGuild-1; 0 <= i; --i)
        {
            guildWarMember = GameMgr.Guild.GetGuildWarMember(m_GuildMember[(int)Versus.Other, i].PcNo);

            if(null == guildWarMember)
            {
                continue;
            }

            if(1.0f == guildWarMember._DestroyRate) { continue; }

            // The first base that is not fully destroyed is kept as a fallback, so a target exists
            // even when the loop ends without a match.
            if(-1L == m_RecommenderPcNo) { m_RecommenderPcNo = guildWarMember._PcNo; }

            int tempLvGap = guildWarMember._Level - GameMgr.PcOwn.PcLv;

            // Example with the local player at level 43 scanning levels 50, 45, 44, 41: the gaps
            // 7, 2 and 1 each replace the pick, then 41 (gap -2) stops the scan, and the pick
            // stays 44. Scanning 50 then 52, the gap 9 exceeds 7, so the scan stops and 50 stays.
            if(findLvGap < tempLvGap) { break; }

            if(0 < tempLvGap)
            {
				// 순서가 섞여있을 수 있으니 계속 서칭한다
                m_RecommenderPcNo = guildWarMember._PcNo;
                findLvGap = tempLvGap;
                findResult = true;
            }
            else
            {
				// 내가 레벨이 43인데 41이 나왔다 41을 들고 있는다
                if(false == findResult) { m_RecommenderPcNo = guildWarMember._PcNo; }
                break;
            }
        }

        UtilGameObject.SetActive(m_RecommenderLabel.gameObject, (-1L != m_RecommenderPcNo));
    }

    /// <summary>
    /// Redraws the whole screen for new data. The flag makes Close and Open skip unloading and
    /// reloading, so Open runs without an asset bundle.
    /// </summary>
    public void RefreshAll()
    {
        m_AllRefresh = true;
        Close();
        Open();
        m_AllRefresh = false;
    }

    /// <summary>
    /// money must hold CommCostTypeCnt entries; entry i is shown as the currency with index i. The
    /// cash is shown as a plain number, without separators.
    /// </summary>
    public void RefreshRewardInfo(ulong[] money, uint cash)
    {
        ulong tempMoney = 0;
        for (int i = 0; i < GlobalDefine.CommCostTypeCnt; ++i)
        {
            tempMoney = money[i];
            m_MoneyMark.SetMoneyValue((MoneyType)(byte)i, tempMoney, MoneyMark.Type.Default);
        }

        tempMoney = cash;
        m_ScoreCashLabel.text = tempMoney.ToString();
    }

    /// <summary>
    /// Counts used attacks and earned stars for each side from every war member. A member's used
    /// attacks are the per-member limit minus the attacks left, so limit 2 with 0 left counts 2.
    /// </summary>
    public void RefreshStarAndBattleCnt()
    {
        int totalBattleMax = GetTotalBattleMax();
        int totalSingleBattleMax = (int)GameMgr.GameOption.GetContentsOption(ContentsOption.GuildWarAttackCountMax);
        GuildMgr guildMgr = GameMgr.Guild;

        int[] battleCnt = new int[(int)Versus.Max];
        int[] starCnt = new int[(int)Versus.Max];

        // The enumerator is advanced once per element, so the loop visits each member exactly
        // once.
        Dictionary<long, GuildWarMember>.Enumerator iter = guildMgr.m_GuildWarMembers.GetEnumerator();
        for (int i = 0; i < guildMgr.m_GuildWarMembers.Count; ++i)
        {
            iter.MoveNext();
            
            int index = (int)Versus.Other;

            if(guildMgr.m_GuildWarOurMembers.Exists((long n) => { return n == iter.Current.Key; }))
            {
                index = (int)Versus.My;
            }

            battleCnt[index] += totalSingleBattleMax - iter.Current.Value._AttackRemainCnt;
            // Stars are added to the side that owns the destroyed base.
            starCnt[index] += BattleMgr.GetStarCnt(iter.Current.Value._DestroyRate);
        }
        for (int i = 0; i < (int)Versus.Max; ++i)
        {
            // Each guild's label shows the stars taken from the other guild's bases, which is why
            // the indexes cross.
            m_StarCntLabel[i].text = ((Versus.My == (Versus)i) ? starCnt[(int)Versus.Other] : starCnt[(int)Versus.My]).ToString();
            m_BattleCountLabel[i].text = UIMgr.GetString("MSGV_COMMON_NUMBER_SEPARATED", battleCnt[i], totalBattleMax);
        }
    }

    /// <summary>
    /// Shows or hides the attack overlay on the defender's marker. The side is chosen by the
    /// defender's guild, and the markers are not updated in End.
    /// </summary>
    public void RefreshBattleUIFx(bool start, long atkPcNo, long defPcNo)
    {
        GuildWarStateType guildWarState = GetGuildWarStateType();

        if(GuildWarStateType.End == guildWarState) { return; }

        // 서버언어 : 방어자의 길드 id가 일치
        int index = (int)Versus.Other;

        if(GameMgr.Guild.IsGuildWarOurGuild(defPcNo))
        {
            index = (int)Versus.My;
        }

        for(byte i = 0; i < GameMgr.Guild.GuildWarMemberCntPerGuild; ++i)
        {
            if(m_GuildMember[index, i].PcNo != defPcNo) { continue; }
           
            m_GuildMember[index, i].SetBattleInfo(start, atkPcNo);

            break;
        }
    }

    /// <summary>
    /// Redraws one member's destroy state and then recounts stars and attacks for both sides; the
    /// End phase is skipped.
    /// </summary>
    public void RefreshGuildMemberDestroyPercent(long pcNo)
    {
        
        GuildWarStateType guildWarState = GetGuildWarStateType();

        if(GuildWarStateType.End == guildWarState) { return; }

        // 서버언어 : 방어자의 길드 id가 일치
        int index = (int)Versus.Other;

        if(GameMgr.Guild.IsGuildWarOurGuild(pcNo))
        {
            index = (int)Versus.My;
        }

        for(byte i = 0; i < GameMgr.Guild.GuildWarMemberCntPerGuild; ++i)
        {
            if(m_GuildMember[index, i].PcNo != pcNo) { continue; }
           
            m_GuildMember[index, i].RefreshDestroyPercent(true);

            break;
        }

        RefreshStarAndBattleCnt();
    }
    
    /// <summary>
    /// Every sprite under the image's "Props" child takes the second atlas and uses its own
    /// GameObject name as the sprite name, so those names must match sprites in that atlas.
    /// </summary>
    private void LinkPropAtlas(Transform transform)
    {
        Transform props = transform.Find("Props");
        if(null == props)
        {
            return;
        }

        for(int i = 0; i < props.childCount; ++i)
        {
            Transform curr = props.GetChild(i);
            UISprite sprite = curr.GetComponent<UISprite>();

            if(null == sprite)
            {
                continue;
            }
            
            sprite.atlas = m_UIAtlas[(int)AtlasType.GuildWarUI2];
            sprite.spriteName = curr.gameObject.name;
        }
    }

    /// <summary>
    /// Detaches every sprite from the loaded atlases before destroying them, so no widget keeps a
    /// destroyed atlas. A null first atlas means nothing is loaded, which lets OnDestroy call this
    /// after Close has already unloaded.
    /// </summary>
    public void Unload()
    {
        if (null == m_UIAtlas[(int)AtlasType.GuildWarUI1]) { return; }

        for(int i = 0; i < (int)Versus.Max; ++i)
        {
            for(byte j = 0; j < (int)Property.MapMax; ++j)
            {
                m_WorldMapImage[i, j].atlas = null;

                Transform props = m_WorldMapImage[i, j].transform.Find("Props");

                if(null == props) { continue; }

                for(int a = 0; a < props.childCount; ++a)
                {
                    Transform curr = props.GetChild(a);
                    UISprite sprite = curr.GetComponent<UISprite>();

                    if(null == sprite) { continue; }
                    
                    sprite.atlas = null;
                }
            }
            m_WorldMapEndImage[i].atlas = null;
        }
        for(AtlasType i = AtlasType.GuildWarUI1; AtlasType.Max > i; ++i)
        {
            // allowDestroyingAssets is true because the atlases come from an asset bundle.
            GameObject.DestroyImmediate(m_UIAtlas[(int)i].gameObject, true);
            m_UIAtlas[(int)i] = null;
        }

        GameMgr.UI.UnloadFromUI(m_Name);
    }

    /// <summary>
    /// Registered in Start and removed in OnDestroy, so a renamed guild updates the labels while
    /// the window exists.
    /// </summary>
    private void RegisterCallback()
    {
        GameMgr.Guild.m_ChangeGuildName += CallbackChageGuildName;
    }
    private void UnregisterCallback()
    {
        GameMgr.Guild.m_ChangeGuildName -= CallbackChageGuildName;
    }

    /// <summary>
    /// guildNo and name are not read; the visible labels are simply reloaded from the manager's
    /// current guild info.
    /// </summary>
    private void CallbackChageGuildName(uint guildNo, string name)
    {
        for (int i = 0; i < (int)Versus.Max; ++i)
        {
            if (false == m_GuildNameLabel[i].gameObject.activeSelf)
            {
                continue;
            }

            m_GuildNameLabel[i].text = (i == (int)Versus.My) ? ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNm : GameMgr.Guild.GuildWarEnemyGuildInfo._GuildNm;
        }
    }

    /// <summary>
    /// Indexes m_SubWindows; Max is also the "none open" value of OpenedSubWindowType.
    /// </summary>
    private enum SubWindowType
    {
        ReadyEnemyPcInfo = 0,
        ReadyOurPcInfo,
        ApplyTowerUnit,
        ProgressEnemyPcInfo,
        ProgressOurPcInfo,
        ResultInfo,
        Help,
        BattleHistory,
        Max,
    }

    /// <summary>
    /// Side index used throughout: My is the local player's guild and Other the opponent.
    /// </summary>
    private enum Versus
    {
        My = 0,
        Other,
        Max,
    }

    /// <summary>
    /// The enemy member chosen by FindRecommender, or -1 when there is no suggestion; Update reads
    /// it every frame.
    /// </summary>
    private long m_RecommenderPcNo = -1L;

    private GridPool<BattleHistoryFrame> m_GridPoolBattleHistory = null;
    private UIProgressBar m_ScrollBar = null;
    private GameObject m_HistoryEmptyLabel = null; 

    /// <summary>
    /// One entry in the battle history list. UI_Data keeps the attacker and the battle key.
    /// </summary>
    public class BattleHistoryFrame : GridFrameBase
    {
        public BattleHistoryFrame(GameObject root, Transform parent) : base(root, parent)
        {
            m_Data = m_tr.GetComponent<UI_Data>();
            m_AttackBG = m_tr.Find("AttackBG").gameObject;
            m_DefenceBG = m_tr.Find("DefenceBG").gameObject;

            m_LastTime = m_tr.Find("BtnSignIn/Time").GetComponent<UILabel>();
            Transform tr = m_tr.Find("Ally");
            m_AllyUserName = tr.Find("Name").GetComponent<UILabel>();
            for (int i = 0; i < (int)GlobalDefine.CommonEmblem.MAX; ++i)
            {
                m_AllyGuildEmblem[i] = tr.Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
            }
            Transform tr2 = m_tr.Find("Enemy");
            m_EnemyUserName = tr2.Find("Name").GetComponent<UILabel>();
            for (int i = 0; i < (int)GlobalDefine.CommonEmblem.MAX; ++i)
            {
                m_EnemyGuildEmblem[i] = tr2.Find(string.Format("Emblem/{0}", ((IconGuildEmblemKind)i).ToString())).GetComponent<UISprite>();
            }

            Transform tr3 = m_tr.Find("Result");
            m_DestroyRate = tr3.Find("DestoryRate").GetComponent<UILabel>();
            for (int i = 0; i < (int)GlobalDefine.CommonStar.MAX; ++i)
            {
                m_StarIcon[i] = tr3.Find(string.Format("Icon{0}", i + 1)).gameObject;
            }
        }

        /// <summary>
        /// The viewer's guild is always shown on the ally side. When the attacker is in that guild,
        /// the ally name is the attacker and the attack background is shown; otherwise the names
        /// swap and the defence background is shown.
        /// </summary>
        public void Init(GuildWarBattleHistory info)
        {
            m_Data.m_Int64 = info._AtkPcNo;
            m_Data.m_UInt64 = info._BattleInfoKey;

            if (info._AtkGuildNo == ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNo)
            {
                m_AllyUserName.text = info._AtkPcName;
                m_EnemyUserName.text = info._DefPcName;
            }
            else
            {
                m_AllyUserName.text = info._DefPcName;
                m_EnemyUserName.text = info._AtkPcName;
            }

            GameMgr.Guild.SetGuildEmblem(((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._Emblem, m_AllyGuildEmblem);
            GameMgr.Guild.SetGuildEmblem(GameMgr.Guild.GuildWarEnemyGuildInfo._Emblem, m_EnemyGuildEmblem);

            bool bAttack = (info._AtkGuildNo == ((GuildInfo)GameMgr.Guild.MyGuildInfoEx)._GuildNo);
            m_AttackBG.SetActive(bAttack);
            m_DefenceBG.SetActive(!bAttack);

            m_LastTime.text = UIMgr.SetLogTime(TimeUtil.FileTimeToLong(info._StartTime));

            // The stored 0-to-1 rate is turned into a percentage before the star thresholds are
            // applied. 100 or more gives 3 stars, at least StarFactor_High gives 2, and at least
            // StarFactor_Low gives 1.
            float Destory = (info._DestroyRate * 100);
            m_DestroyRate.text = UIMgr.MakeCommaNum(Destory, GlobalDefine.AfterN2Count);
            int StarCount = 0;
            if (Destory >= 100f)
                StarCount = 3;
            else if (Destory >= BattleMgr.StarFactor_High)
                StarCount = 2;
            else if (Destory >= BattleMgr.StarFactor_Low)
                StarCount = 1;
            else
                StarCount = 0;

            // Star icon i is shown when StarCount is greater than i, so 2 stars show icons 0 and
            // 1.
            for (int i = 0; i < (int)GlobalDefine.CommonStar.MAX; ++i)
            {
                m_StarIcon[i].SetActive(StarCount > i);
            }
        }

        private UILabel m_AllyUserName;
        private UILabel m_EnemyUserName;
        private UISprite[] m_AllyGuildEmblem = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
        private UISprite[] m_EnemyGuildEmblem = new UISprite[(int)GlobalDefine.CommonEmblem.MAX];
        private GameObject m_AttackBG;
        private GameObject m_DefenceBG;
        private UILabel m_LastTime;
        private UILabel m_DestroyRate;
        private GameObject[] m_StarIcon = new GameObject[(int)GlobalDefine.CommonStar.MAX];

    }
}
