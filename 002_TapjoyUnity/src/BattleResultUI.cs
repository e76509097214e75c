/*
 * Shows the end-of-battle screen. Open takes one BattleResultInfo, records the win or loss, lights
 * the stars earned from the structure destruction percent, shows any PVE gain buff, and picks the
 * attack or the defence frame from the current battle type. Reward slots are built in GridPool
 * grids and counted up by coroutines: CoPlayRewardAnimation steps through the destruction percent
 * for attacks, and CoPlayDefenceRewardAnimation runs over a fixed duration for defences, while
 * RefreshNormalResult fills the grid of dead units. Open hides the back button until
 * CallBack_RewardBtn shows it, and Callback_ReturnClick then either starts the next relay battle
 * or ends the battle, then closes the UI. Awake must run first, since it caches every child object
 * the other methods touch, and Open sets m_ResultInfo, m_Win and m_ResultDamageRatio, which the
 * coroutines and callbacks read later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 전투 결과 UI
/// </summary>
public class BattleResultUI : WrapUIBase
{
    // Definition
    public enum Type
    {
        /// <summary>
        /// Normal and Defence are used as indexes into m_BuffSprite and m_BuffLabel, in the order
        /// Awake fills them: 0 from the NormalResult reward background and 1 from the DefenceResult
        /// one. Max is their count, 2.
        /// </summary>
        Normal = 0,
        Defence,
        Max,
    }

    const int   MAX_BOX_TYPE = 3;
    /// <summary>
    /// Length in seconds of the defence reward count-up; CoPlayDefenceRewardAnimation divides
    /// elapsed time by it to get a ratio from 0 to 1.
    /// </summary>
    const float m_fDuration = 1.0f;

    // Member Variable

    // Serialized Field
    [SerializeField] private GameObject m_LeftImg; // 승리
    /// <summary>
    /// Open shows this on a loss, except in FIND_GHOST battles; on a win it shows m_LeftImg
    /// instead.
    /// </summary>
    [SerializeField] private GameObject m_LoseImg; // 패배
    private Transform   m_ResultStarBG;
    /// <summary>
    /// Open turns this on only when the server result is VICTORY; the later tutorial override of
    /// m_Win does not change it.
    /// </summary>
    private GameObject  m_EffectRoot; // 결과 별 이펙트 루트
    
    // 공격하기
    private GameObject  m_NormalResultFrame;
    /// <summary>
    /// Open hides this every time and CallBack_RewardBtn shows it again; its label switches between
    /// back and continue depending on the relay state.
    /// </summary>
    public  GameObject  m_BackBtn; // 돌아가기 버튼
    private UILabel     m_BackBtnLabel;

    /// <summary>
    /// Shown when no structure info is needed; otherwise m_StructureInfo takes its place.
    /// </summary>
    private Transform   m_RewardLabel;
    private Transform   m_StructureInfo;
    private UILabel     m_StructureLabel;
    private GameObject  m_StructureMarkIcon;
    private UISprite    m_AncientIcon;
    
    /// <summary>
    /// Parent of the attack reward grid; it is hidden when the reward is empty, so only
    /// m_NormalEmptyRewardLab shows.
    /// </summary>
    private Transform   m_ListAreaNormal; // 보상 그리드 부모 UI
    /// <summary>
    /// Slots are taken with GetFrameInstance and placed with AddToGrid, then looked up later by
    /// their m_index and laid out by RefreshGrid.
    /// </summary>
    private GridPool<RewardSlot>    m_NormalRewardPool;
    private GridPool<DeadSlot>      m_NormalDeadPool;
    private GameObject  m_PerfectText;
    private Transform   m_NormalEmptyRewardLab; // 보상 아이템이 없음.
    
    // 방어결과
    private GameObject  m_DefenceResultFrame;
    /// <summary>
    /// Open turns this on and plays its tween only for defence battles.
    /// </summary>
    private GameObject  m_DefenceReward; // 보상...?
    private Transform   m_ListAreaDefence; // 보상 그리드 부모 UI

    private GridPool<RewardSlot>    m_DefenceRewardPool;

    /// <summary>
    /// Shown when the defence result has no reward, either from Open's emptiness test or when the
    /// defence count-up added no slot.
    /// </summary>
    private Transform m_DefenceEmptyRewardLab;

    /// <summary>
    /// 결과 별 아이콘
    /// </summary>
    private UISprite[]  m_StarBGIcon    = new UISprite[BattleMgr.STAR_CNT];
    /// <summary>
    /// Each star array holds BattleMgr.STAR_CNT entries, which Awake fills from the children
    /// StarBG1 to StarBGN, so index i is star i+1.
    /// </summary>
    private UISprite[]  m_StarIcon      = new UISprite[BattleMgr.STAR_CNT];
    private GameObject[]m_StarIconEffect= new GameObject[BattleMgr.STAR_CNT];
    private Transform   m_Star;
    
    // 		    UISprite[2], 옵션 아이콘
    /// <summary>
    /// 옵션 아이콘 공격/방어
    /// </summary>
    private UISprite[]  m_BuffSprite    = new UISprite[2];
    
    // 		    UILabel[2], 옵션 라벨
    /// <summary>
    /// 스타 버프 라벨 공격/방어
    /// </summary>
    private UILabel[]   m_BuffLabel     = new UILabel[2];
    
    // Item
    private BattleResultInfo m_ResultInfo;
    /// <summary>
    /// Set from the server result in Open, then forced to true for a tutorial battle with 100
    /// percent destruction; Callback_ReturnClick reads it again for the relay check.
    /// </summary>
    private bool m_Win; // 공격 승패
    /// <summary>
    /// Whole-number percent from BattleMgr.GetDestroyStructurePercent; it sets the star count and
    /// the number of count-up steps in CoPlayRewardAnimation.
    /// </summary>
    private int m_ResultDamageRatio; // 건물 파괴율

    #region =============================== GridFrame ===============================
    /// <summary>
    /// Grid slot for one reward. The icon kind, an index within that kind and the count are kept in
    /// the slot's UI_Data, and the properties below read them back from there.
    /// </summary>
    public class RewardSlot : BaseSlot
    {
        private bool m_IsHeroPiece;
     
        public RewardSlot(GameObject root, Transform parent) : base(root, parent)
        {            
        }
        /// <summary>
        /// Both getters read back what Init stored, so they only hold meaningful values after Init.
        /// </summary>
        public IconResourceKind m_RewardType { get { return (IconResourceKind)m_Data.m_UInt16; } }
        public uint m_RewardKind { get { return m_Data.m_UInt32; } }

        /// <summary>
        /// The icon is set last because InitIcon reads m_RewardType, m_RewardKind and
        /// m_IsHeroPiece, which the lines above have just written.
        /// </summary>
        public void Init(IconResourceKind type, ulong count, uint index = 0, bool isHeroPiece = false)
        {
            m_Data.m_UInt16 = (ushort)type;
            m_Data.m_UInt32 = index;
            m_Data.m_UInt64 = count;
            m_Label.text = UIMgr.MakeCommaNum(m_Data.m_UInt64);
            m_IsHeroPiece = isHeroPiece;
            InitIcon();
        }

        /// <summary>
        /// The count-up coroutines call this on every step; it replaces the count, while
        /// AddRewardCount adds to it.
        /// </summary>
        public void SetRewardCount(ulong count)
        {
            m_Data.m_UInt64 = count;
            m_Label.text = UIMgr.MakeCommaNum(m_Data.m_UInt64);
        }

        public ulong GetRewardCount()
        {
            return m_Data.m_UInt64;
        }

        public void AddRewardCount(ulong count)
        {
            m_Data.m_UInt64 += count;
            m_Label.text = UIMgr.MakeCommaNum(m_Data.m_UInt64);;
        }

        /// <summary>
        /// For a hero piece, the stored index is a table object id, so the creature icon named in
        /// that table row is used; otherwise the stored kind and index pick the icon directly.
        /// </summary>
        private void InitIcon()
        {
            if( m_IsHeroPiece )
            {
                TableObjectData tOData = GameMgr.TableObject.Get(m_RewardKind);
                GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, tOData.Icon);
            }
            else
            {
                GameMgr.Icon.SetIcon(m_Icon, m_RewardType, (int)m_RewardKind);
            }
        }
    }
    
    /// <summary>
    /// Grid slot for one kind of dead unit, showing its total dead count and creature icon.
    /// </summary>
    public class DeadSlot : BaseSlot
    {
        public DeadSlot(GameObject root, Transform parent) : base(root, parent)
        {
            
        }

        public void Init(ulong count, byte race, string icon)
        {
            m_Label.text = UIMgr.MakeCommaNum(count);
            GameMgr.Icon.SetIcon(m_Icon, IconMgr.Type.Creature, icon);
        }
    }
    
    /// <summary>
    /// Shared base of reward and dead slots; the slot prefab must have children named Label and
    /// Icon and a UI_Data component on its root.
    /// </summary>
    public class BaseSlot : GridFrameBase
    {
        protected UILabel   m_Label;
        protected UISprite  m_Icon;

        public BaseSlot(GameObject root, Transform parent) : base(root, parent)
        {
            m_Label = m_tr.Find("Label").GetComponent<UILabel>();
            m_Icon = m_tr.Find("Icon").GetComponent<UISprite>();
            m_Data = m_tr.GetComponent<UI_Data>();
        }
    }
    
    /// <summary>
    /// Slot for a reward box; it looks up its own children IconBG/Icon, Name and Count.
    /// </summary>
    public class BoxSlot : GridFrameBase
    {
        private UISprite m_Icon;
        private UILabel m_Name;
        private UILabel m_Count;

        public BoxSlot(GameObject root, Transform parent) : base(root, parent)
        {
            m_Icon = m_tr.Find("IconBG/Icon").GetComponent<UISprite>();
            m_Name = m_tr.Find("Name").GetComponent<UILabel>();
            m_Count = m_tr.Find("Count").GetComponent<UILabel>();
        }

        /// <summary>
        /// The name key is built from the RewardBoxType enum name in upper case. The count label
        /// shows only when count is above 2 (for example 3 shows and 2 hides), though its text is
        /// set either way.
        /// </summary>
        public void Init(int boxType, int count)
        {
            m_Name.text = UIMgr.GetString(string.Format("MSG_BATTLERESULT_REWARDBOX_{0}", ((RewardBoxType)(byte)boxType).ToString().ToUpper()));
            m_Count.gameObject.SetActive(2 < count);
            m_Count.text = UIMgr.MakeCommaNum(count);
        }
    }
    #endregion

    #region =============================== Interface ===============================
    // UI 최초 1회 초기화
    private void Awake()
    {
        // Every lookup below runs once; Open, RefreshNormalResult and the coroutines rely on these
        // cached references and do no Find of their own.
        Init("UIBattleResult");
        // 일반 결과
        var ScreenArea = m_Transform.Find("ScreenArea");
        // 결과 별 이펙트 루트
        m_ResultStarBG = ScreenArea.Find("ResultStarBG");
        m_EffectRoot = m_ResultStarBG.Find("FX_Ui_Achieve_Nor").gameObject;
        // The star background starts hidden; Open turns it on and plays its tween.
        UtilGameObject.SetActive(m_ResultStarBG.gameObject, false);
        m_Star = m_ResultStarBG.Find("Star");
        for( int i = 0; i < BattleMgr.STAR_CNT; ++i )
        {
            var starBG = m_Star.Find(string.Format("StarBG{0}", i + 1));
            m_StarBGIcon[i] = starBG.GetComponent<UISprite>();
            m_StarIcon[i] = starBG.Find("Star").GetComponent<UISprite>();
            m_StarIconEffect[i] = starBG.Find("Effect").gameObject;
            UtilGameObject.SetActive(m_StarIconEffect[i], false);
        }

        m_NormalResultFrame = ScreenArea.Find("NormalResult").gameObject;
        m_BackBtnLabel = m_BackBtn.transform.Find("Label").GetComponent<UILabel>();
        var rewardParent = transform.Find("ScreenArea/NormalResult/Reward/RewardBG");
        m_RewardLabel = rewardParent.Find("CenterLabel");
        m_StructureInfo = rewardParent.Find("StructureInfo");
        m_StructureLabel = rewardParent.Find("StructureInfo/StructureLabel").GetComponent<UILabel>();
        m_StructureMarkIcon = rewardParent.Find("StructureInfo/StructureMark").gameObject;
        m_AncientIcon = rewardParent.Find("StructureInfo/AncientIcon").GetComponent<UISprite>();
        m_NormalEmptyRewardLab = rewardParent.Find("EmptyRewardLab");
        m_ListAreaNormal = rewardParent.Find("ListArea");
        // Both reward pools use the same pool and slot names under different list areas, so attack
        // and defence keep separate slot sets.
        m_NormalRewardPool = GridPool<RewardSlot>.CreateInstance(m_ListAreaNormal, "RewardPool", "RewardSlot");
        var deadParent = transform.Find("ScreenArea/NormalResult/Dead/DeadBG");
        m_NormalDeadPool = GridPool<DeadSlot>.CreateInstance(deadParent, "DeadPool", "DeadSlot");
        m_PerfectText = ScreenArea.Find("NormalResult/Dead/DeadBG/PerfectText").gameObject;
        // The perfect text starts hidden; RefreshNormalResult decides whether it shows.
        m_PerfectText.SetActive(false);
        // 방어 결과
        m_DefenceResultFrame = ScreenArea.Find("DefenceResult").gameObject;
        m_DefenceReward = ScreenArea.Find("DefenceResult/Reward").gameObject;
        rewardParent = m_DefenceResultFrame.transform.Find("Reward/RewardBG");
        m_DefenceEmptyRewardLab = rewardParent.Find("EmptyRewardLab");
        m_ListAreaDefence = rewardParent.Find("ListArea");
        m_DefenceRewardPool = GridPool<RewardSlot>.CreateInstance(m_ListAreaDefence, "RewardPool", "RewardSlot");
        // 버프 표시
        Transform[] rewardBGs = { ScreenArea.transform.Find("NormalResult/Reward/RewardBG"), ScreenArea.transform.Find("DefenceResult/Reward/RewardBG") };
        // Index 0 is the attack frame and 1 the defence frame, matching Type, so Open can pick the
        // icon with (int)type.
        for( int i = 0; i < (int)BattleResultUI.Type.Max; ++i )
        {
            m_BuffSprite[i] = rewardBGs[i].Find("SpriteBG/Buff").GetComponent<UISprite>();
            m_BuffLabel[i] = m_BuffSprite[i].transform.Find("BuffLabel").GetComponent<UILabel>();
            UtilGameObject.SetActive(m_BuffSprite[i].gameObject, false);
        }
    }

    /// <summary>
    /// Mutes the base class's open and close sounds; Open plays a win or lose sound of its own
    /// instead.
    /// </summary>
    public override void InitData()
    {
        base.InitData();
        MuteUIOpenCloseSound(true);
    }

    /// <summary>
    /// Expects exactly one parameter, a BattleResultInfo; any other count returns false before the
    /// base class is opened. It returns true once the whole screen has been set up.
    /// </summary>
    public override bool Open(params object[] param)
    {
        if (param.Length != 1)
        {
            return false;
        }
        
        if (!base.Open(param))
        {
            return false;
        }

        // Resets what an earlier opening may have left on: the back button and every star piece
        // start hidden.
        m_BackBtn.SetActive(false);
        for (int i = 0; i < BattleMgr.STAR_CNT; ++i)
        {
            UtilGameObject.SetActive(m_StarBGIcon[i].gameObject, false);
            UtilGameObject.SetActive(m_StarIconEffect[i].gameObject, false);
            UtilGameObject.SetActive(m_StarIcon[i].gameObject, false);
        }
        
        // The empty-reward label of the frame about to be shown is hidden here, and shown again
        // below only if the reward turns out to be empty.
        Transform emptyLable = (GameMgr.ProcGame.m_eBattleType == BattleType.DEFENCE) ? m_DefenceEmptyRewardLab : m_NormalEmptyRewardLab;
        UtilGameObject.SetActive(emptyLable.gameObject, false);
        // Resets the game speed, so the WaitForSeconds steps of the count-up, which use scaled
        // time, run at normal speed.
        Time.timeScale = 1f;
        
        m_ResultInfo = (BattleResultInfo)param[0];
        m_ResultDamageRatio = GameMgr.Battle.GetDestroyStructurePercent();
        m_Win = (m_ResultInfo._Target._Result == (int)BattleResultType.VICTORY);

        // This is recorded from the server result before the tutorial override below, so
        // LastBattleResult can differ from m_Win in that case.
        GameMgr.Battle.LastBattleResult = m_Win ? BattleResultType.VICTORY : BattleResultType.DEFEAT;
        UtilGameObject.SetActive(m_ResultStarBG.gameObject, true);
        UIMgr.PlayTweenAnimation(m_ResultStarBG.gameObject, true);
        UtilGameObject.SetActive(m_EffectRoot, m_Win);
        UtilGameObject.SetActive(m_LoseImg, false);
        UtilGameObject.SetActive(m_LeftImg, false);
        
        // In the tutorial, destroying every structure counts as a win for the images, the sound,
        // the trophy choice and the relay check, whatever the server sent.
        if (GameMgr.ProcGame.m_eBattleType == BattleType.TUTORIAL && m_ResultDamageRatio == 100)
        {
            m_Win = true;
        }
        if (m_Win)
        {
            UtilGameObject.SetActive(m_LeftImg, true);
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.BattleWin, 0.1f);
        }
        else
        {
            UtilGameObject.SetActive(m_LoseImg, GameMgr.ProcGame.m_eBattleType != BattleType.FIND_GHOST); // 유령 정복은 승패에 상관없이 결과 화면을 보여준다.
            GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.BattleLose, 0.1f);
        }

        // Both frames are hidden first; only the one for the battle type is turned on below.
        m_NormalResultFrame.SetActive(false);
        m_DefenceResultFrame.SetActive(false);

        // The reward counts as empty only when both trophy counts are zero and
        // UtilGameUI.IsEmptyReward finds nothing in the reward info; any nonzero trophy count
        // makes it non-empty.
        System.Func<bool> isEmptyReward = () =>
            {
                if (0 != GameMgr.PcOther.m_nVictoryTrophy||
                    0 != GameMgr.PcOther.m_nDefeatTrophy)
                {
                    return false;
                }

                if (!UtilGameUI.IsEmptyReward(m_ResultInfo._RewardInfo))
                {
                    return false;
                }
                return true;
            };
        // When the reward is empty, both list areas are hidden and neither count-up coroutine is
        // started below.
        bool bEmpytReward = isEmptyReward();
        UtilGameObject.SetActive(emptyLable.gameObject, bEmpytReward);
        UtilGameObject.SetActive(m_ListAreaNormal.gameObject, !bEmpytReward);
        UtilGameObject.SetActive(m_ListAreaDefence.gameObject, !bEmpytReward);
        
        if (GameMgr.Battle.IsStarContent())
        {
            // The percent is passed as a fraction, so 75 becomes 0.75. The first starCount stars
            // are lit and tweened, and the rest show only their backgrounds.
            int starCount = BattleMgr.GetStarCnt(m_ResultDamageRatio / 100f);
            for (int i = 0; i < BattleMgr.STAR_CNT; ++i)
            {
                UtilGameObject.SetActive(m_StarBGIcon[i].gameObject, true);

                var starOn = (i < starCount);
                UtilGameObject.SetActive(m_StarIconEffect[i], starOn);
                UtilGameObject.SetActive(m_StarIcon[i].gameObject, starOn);
                if (starOn)
                {
                    UIMgr.PlayTweenAnimation(m_StarIcon[i].gameObject);
                }
            }
        }
        
        // 버프 아이콘
        Type type = (GameMgr.ProcGame.m_eBattleType == BattleType.DEFENCE) ? Type.Defence : Type.Normal;
        // All buff icons are hidden first, so at most one shows: the one for the current frame.
        for( int i = 0; i < (int)Type.Max; ++i )
        {
            UtilGameObject.SetActive(m_BuffSprite[i].gameObject, false);
        }

        float   fBuffScore = 0f; 
        int     nBuffValue = 0;
        float   fBuffScore_Temp;
        int     nBuffValue_Temp;
        
        // Campaign, quest, ancient and tutorial battles show no buff. For every other type, the
        // PVE_GAIN buff score is summed from two lookups: one with 0 as the last key and one with
        // the battle type as a byte.
        switch (GameMgr.ProcGame.m_eBattleType)
        {
            case BattleType.CAMPAIGN:
            case BattleType.QUEST:
            case BattleType.ANCIENT:
            case BattleType.TUTORIAL:
                break;
            default:
                if( GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffValue( PcBuffType.PVE_GAIN, 0, 0, out fBuffScore_Temp, out nBuffValue_Temp ) )
                {
                    fBuffScore += fBuffScore_Temp;
                    nBuffValue += nBuffValue_Temp;
                }
            
                if( GameMgr.PcOwn.m_PcBuffMgr.GetPcBuffValue( PcBuffType.PVE_GAIN, 0, (byte)GameMgr.ProcGame.m_eBattleType, out fBuffScore_Temp, out nBuffValue_Temp ) )
                {
                    fBuffScore += fBuffScore_Temp;
                    nBuffValue += nBuffValue_Temp;
                }
                break;
        }

        // The score is a fraction shown as a whole percent, so 0.15 gives 15. A score too close to
        // zero leaves the icon hidden.
        if( !Mathf.Approximately(fBuffScore, 0f) )
        {
            UtilGameObject.SetActive(m_BuffSprite[(int)type].gameObject, true);
            m_BuffLabel[(int)type].text = UIMgr.GetString("MSGV_COMMON_RATIO", (int)(fBuffScore * 100.0f));
        }
        
        if (GameMgr.ProcGame.m_eBattleType == BattleType.DEFENCE)
        {
            m_DefenceResultFrame.SetActive(true);
            m_DefenceReward.SetActive(true);
            UIMgr.PlayTweenAnimation(m_DefenceReward.gameObject, true);
            
            if (!bEmpytReward)
            {
                StartCoroutine(CoPlayDefenceRewardAnimation(m_ResultInfo._RewardInfo));
            }
            m_BackBtnLabel.text = UIMgr.GetString("&(UI_BATTLERESULT_BACK)");
        }
        else
        {
            m_NormalResultFrame.SetActive(true);
            UIMgr.PlayTweenAnimation(m_NormalResultFrame.gameObject, true);
            
            if (!bEmpytReward)
            {
                // The trophy count passed here follows m_Win, so the tutorial override also picks
                // the victory trophy count.
                StartCoroutine(CoPlayRewardAnimation(
                    m_Win ? GameMgr.PcOther.m_nVictoryTrophy : GameMgr.PcOther.m_nDefeatTrophy,
                    m_ResultInfo._RewardInfo._BattleStone,
                    m_ResultInfo._RewardInfo._Money,
                    m_ResultInfo._RewardInfo._Rune,
                    m_ResultInfo._RewardInfo._AncientItem,
                    m_ResultInfo._RewardInfo._Medal));
            }
            // The dead-unit grid is filled at once, while the reward count-up keeps running in the
            // coroutine.
            RefreshNormalResult();

            // The continue label appears only for a relay win with a next stage;
            // Callback_ReturnClick uses the same test to decide what the button does.
            if (m_Win && IsRelayBattle())
            {
                m_BackBtnLabel.text = UIMgr.GetString("&(UI_BATTLERESULT_CONTINUE)");
            }
            else
            {
                m_BackBtnLabel.text = UIMgr.GetString("&(UI_BATTLERESULT_BACK)");
            }
        }

        // 화살범벌에서 승리할 경우 메달을 습득한다.
        if( m_ResultInfo._RewardInfo._Medal > 0 )
            GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.Medal, m_ResultInfo._RewardInfo._Medal, IMoneyGetUseReasonString.VersusWin );

        // 유적 정보 -> 고대,침묵
        bool bStructureInfo = GameMgr.Battle.IsNeedStructureInfo();
        // Either the plain reward label or the structure info is shown, never both.
        UtilGameObject.SetActive(m_RewardLabel.gameObject, !bStructureInfo);
        UtilGameObject.SetActive(m_StructureInfo.gameObject, bStructureInfo);
        if (bStructureInfo)
        {
            int nDeadTower, nMaxTower;
            // The label shows destroyed over total towers through UIMgr.MakeFraction, for example
            // 3 and 5 for three of five.
            GameMgr.Pc._PcOtherMgr.GetDeadTowerCount(out nDeadTower, out nMaxTower);
            m_StructureLabel.text = UIMgr.MakeFraction(nDeadTower, nMaxTower);

            // Ancient battles show the ancient icon in place of the structure mark.
            var isSetActiveAncient = (GameMgr.ProcGame.m_eBattleType == BattleType.ANCIENT);
            m_AncientIcon.gameObject.SetActive(isSetActiveAncient);
            m_StructureMarkIcon.SetActive(!isSetActiveAncient);
            if (isSetActiveAncient)
            {
                GameMgr.Icon.SetIcon(m_AncientIcon, IconMgr.Type.Common, "Icon_Ancient");
            }
        }        
        return true;
    }

    /// <summary>
    /// Adds nothing to the base close and returns its result.
    /// </summary>
    public override bool Close()
    {
        if (!base.Close())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rebuilds the dead-unit grid from m_ResultInfo. Dead counts of objects with the same table id
    /// are summed into one slot, so two entries of one id with 3 and 4 dead give a single slot
    /// showing 7.
    /// </summary>
    private void RefreshNormalResult()
    {
        m_NormalDeadPool.ClearGrid(true);

        Dictionary<uint, int> deadObject = new Dictionary<uint, int>();
        // Stays true only if no object has a dead count; it decides whether the perfect text
        // shows.
        bool bPerfectAttack = true;

        for (int i = 0; i < m_ResultInfo._ObjectCnt; i++)
        {
            // 죽은 놈 찾기...
            if (0 == m_ResultInfo._Object[i]._DeadCnt)
            {
                continue;
            }
            // This is cleared before the table check, so a dead object with no table row still
            // counts against a perfect attack, even though it gets no slot.
            bPerfectAttack = false;
            TableObjectData tData = GameMgr.TableObject.Get(((BattleObject)m_ResultInfo._Object[i])._Tid);
            if (null == tData)
            {
                continue;
            }

            // 같은 종족 미니언이 있으면 숫자 증가.
            if (deadObject.ContainsKey(((BattleObject)m_ResultInfo._Object[i])._Tid))
            {
                deadObject[((BattleObject)m_ResultInfo._Object[i])._Tid] += m_ResultInfo._Object[i]._DeadCnt;
            }
            else
            {
                deadObject.Add(((BattleObject)m_ResultInfo._Object[i])._Tid, (int)m_ResultInfo._Object[i]._DeadCnt);
            }
        }

        m_PerfectText.SetActive(bPerfectAttack);
        // Walks the dictionary with its enumerator, one MoveNext per entry, so exactly Count
        // entries are visited; an entry with no table row adds no slot.
        Dictionary<uint, int>.Enumerator deadObj = deadObject.GetEnumerator();
        for (int i = 0; i < deadObject.Count; i++)
        {
            deadObj.MoveNext();
            TableObjectData tData = GameMgr.TableObject.Get(deadObj.Current.Key);
            if (null != tData)
            {
                DeadSlot slot = m_NormalDeadPool.GetFrameInstance();
                slot.Init((ulong)deadObj.Current.Value, tData.Race, tData.Icon);
                m_NormalDeadPool.AddToGrid(slot);
            }
        }
        // Lays out all the added slots once, at the end.
        m_NormalDeadPool.RefreshGrid();
    }
    #endregion

    #region =============================== Private(Implements) ===============================

    /// <summary>
    /// True only for a relay battle with relay info present and a nonzero next relay table id.
    /// </summary>
    private bool IsRelayBattle()
    {
        return (GameMgr.ProcGame.m_eBattleType == BattleType.RELAY &&
                GameMgr.PcOwn.BattleRelayInfo != null &&
                m_ResultInfo._NextRelayTid != 0);
    }
    #endregion

    #region =============================== CallBack ===============================
    // back 버튼 Click.
    public void Callback_ReturnClick()
    {
        // A relay win closes the current battle, resets PcOther and requests scouting for the next
        // relay stage. Any other result ends the battle through a coroutine on GameMgr.ProcGame,
        // whose lifetime follows that object rather than this UI.
        if (m_Win && IsRelayBattle())
        {
            GameMgr.Battle.CloseBattle(true);

            GameMgr.ProcGame.ResetPcOther();
            GameMgr.ProcGame.SendBattleScouting(BattleType.RELAY, m_ResultInfo._NextRelayTid);
        }
        else
        {
            GameMgr.ProcGame.StartCoroutine(GameMgr.ProcGame.EndBattle());    
        }      
        
        // The UI closes after the battle call is made, in either branch.
        Close();

        // During the occupation tutorial, the step moves to WaitLoading once the result screen is
        // left.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation))
        {
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitLoading);
        }
    }
    //////////////////////////////////////////////////////////////////////
    
    private IEnumerator CoPlayRewardAnimation(int maxTrophy, uint maxBattleStone, ulong[] maxMoney, uint[] maxRune, uint[] maxAncientItem, int maxMedal)
    {
        // Builds one slot per nonzero reward, each starting at 0, in this order: trophy, money,
        // runes, ancient items, battle stone, medal. Each slot's index is kept, with -1 meaning no
        // slot, so the loop below can update it.
        m_NormalRewardPool.ClearGrid(true);

        int trophyIdx = -1;
        int battleStoneIdx = -1;
        // These arrays are sized by GameDefine constants, and the initializers hold 3 money
        // entries and 5 item entries, so those constants must stay 3 and 5 for this to compile.
        int[] moneyIdx = new int[GameDefine.BATTLE_RESULT_MONEY_ICON_CNT] { -1, -1, -1 };
        int[] runeIdx = new int[GameDefine.BATTLE_RESULT_ITEM_ICON_CNT] { -1, -1, -1, -1, -1 };
        int[] ancientItemIdx = new int[GameDefine.BATTLE_RESULT_ITEM_ICON_CNT] { -1, -1, -1, -1, -1 };
        int medalIdx = -1;
        RewardSlot slot = null;
        if (0 < maxTrophy)
        {
            slot = m_NormalRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.Trophy, 0);
            trophyIdx = slot.m_index;
            m_NormalRewardPool.AddToGrid(slot);
        }

        for (uint i = 0; i < GameDefine.BATTLE_RESULT_MONEY_ICON_CNT; ++i)
        {
            if (maxMoney[i] <= 0)
            {
                continue;
            }

            slot = m_NormalRewardPool.GetFrameInstance();
            // Money slots use the Gold kind with the array position as the index, so each nonzero
            // position gets its own slot.
            slot.Init(IconResourceKind.Gold, 0, i);
            moneyIdx[i] = slot.m_index;            
            m_NormalRewardPool.AddToGrid(slot);
        }

        for (uint i = 0; i < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++i)
        {
            if (maxRune[i] <= 0)
            {
                continue;
            }

            slot = m_NormalRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.RuneFire, 0, i);
            runeIdx[i] = slot.m_index;
            m_NormalRewardPool.AddToGrid(slot);
        }
        
        for (uint i = 0; i < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++i)
        {
            if (maxAncientItem[i] <= 0)
            {
                continue;
            }

            slot = m_NormalRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.SageStone, 0, i);
            ancientItemIdx[i] = slot.m_index;
            m_NormalRewardPool.AddToGrid(slot);
        }
        
        if( 0 < maxBattleStone )
        {
            slot = m_NormalRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.BattleStone, 0);
            battleStoneIdx = slot.m_index;
            m_NormalRewardPool.AddToGrid(slot);
        }

        // 화살범벌 승리 메달
        if( 0 < maxMedal )
        {
            slot = m_NormalRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.Medal, 0);
            medalIdx = slot.m_index;
            m_NormalRewardPool.AddToGrid(slot);
        }
        
        // The grid is laid out before the count-up, so the slots are placed while their counts
        // still read 0.
        m_NormalRewardPool.RefreshGrid();
        bool bMax = (100 == m_ResultDamageRatio);  // 100일때만 반으로 까이니까.
        // Runs m_ResultDamageRatio steps with ratio i divided by that percent, reaching exactly 1
        // on the last step. For 50 percent and 30 trophies, step 25 shows 15 and step 50 shows 30.
        // At 0 percent the loop does not run, and every slot keeps its 0.
        for (int i = 1; i <= m_ResultDamageRatio; ++i)
        {
            float ratio = ((float)i / m_ResultDamageRatio);
            // At exactly 100 percent, bMax is cleared on the last step. Steps 1 to 99 therefore
            // scale money, runes and ancient items by BattleMgr.Lose_Reward_Rate, and step 100
            // shows their unscaled totals; trophy, battle stone and medal are never scaled.
            if (bMax && i == m_ResultDamageRatio)  // 100일때만 값 수정.
            {
                bMax = false;
            }

            if (-1 < trophyIdx)
            {
                // The ulong cast drops the fraction, so counts round down until the last step.
                m_NormalRewardPool.GetFrameByIndex(trophyIdx).SetRewardCount((ulong)(maxTrophy * ratio));
            }

            if( -1 < battleStoneIdx )
            {
                m_NormalRewardPool.GetFrameByIndex(battleStoneIdx).SetRewardCount((ulong)(maxBattleStone * ratio));
            }

            // 화살범벌 승리 메달.
            if( -1 < medalIdx )
            {
                m_NormalRewardPool.GetFrameByIndex(medalIdx).SetRewardCount((ulong)(maxMedal * ratio));
            }

            for (uint iMon = 0; iMon < GameDefine.BATTLE_RESULT_MONEY_ICON_CNT; ++iMon)
            {
                if (-1 < moneyIdx[iMon])
                {
                    m_NormalRewardPool.GetFrameByIndex(moneyIdx[iMon]).SetRewardCount((ulong)((float)maxMoney[iMon] * ratio * (bMax ? BattleMgr.Lose_Reward_Rate : 1f)));
                }
            }

            for (uint iMon = 0; iMon < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iMon)
            {
                if (-1 < runeIdx[iMon])
                {
                    m_NormalRewardPool.GetFrameByIndex(runeIdx[iMon]).SetRewardCount((ulong)((float)maxRune[iMon] * ratio * (bMax ? BattleMgr.Lose_Reward_Rate : 1f)));
                }
            }

            for (uint iMon = 0; iMon < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iMon)
            {
                if (-1 < ancientItemIdx[iMon])
                {
                    m_NormalRewardPool.GetFrameByIndex(ancientItemIdx[iMon]).SetRewardCount((ulong)((float)maxAncientItem[iMon] * ratio * (bMax ? BattleMgr.Lose_Reward_Rate : 1f)));
                }
            }

            // Each step waits at least 0.01 s of scaled time, so a higher destruction percent
            // gives a longer count-up.
            yield return new WaitForSeconds(0.01f);
        }

        // The empty label shows only if no slot was added at all.
        if( 0 == m_NormalRewardPool.GridCount )
        {
            UtilGameObject.SetActive(m_NormalEmptyRewardLab.gameObject, true);
        }
    }

    /// <summary>
    /// Defence version of the count-up: slots for cash, hero pieces, money, runes and ancient items
    /// are added in that order, then counted up by elapsed time instead of by steps.
    /// </summary>
    private IEnumerator CoPlayDefenceRewardAnimation(RewardInfo rewardInfo)
    {
        RewardSlot  slot = null;
        int         cashIdx  = -1;
        int         heroIdx  = -1;
        int[]       moneyIdx = new int[GameDefine.BATTLE_RESULT_MONEY_ICON_CNT] { -1, -1, -1 };
        int[]       runeIdx  = new int[GameDefine.BATTLE_RESULT_ITEM_ICON_CNT] { -1, -1, -1, -1, -1 };
        int[]       ancientItemIdx  = new int[GameDefine.BATTLE_RESULT_ITEM_ICON_CNT] { -1, -1, -1, -1, -1 };

        m_DefenceRewardPool.ClearGrid(true);

        if (0 < rewardInfo._Cash)
        {
            slot = m_DefenceRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.GemPC, 0);
            cashIdx     = slot.m_index;
            m_DefenceRewardPool.AddToGrid(slot);
        }
        
        // The hero piece slot passes the hero piece table id as its index and true for
        // isHeroPiece, so its icon comes from that table row and not from the GemPC kind.
        if (0 < rewardInfo._HeroPieceCnt) // 조각이 있을때만?
        {
            slot = m_DefenceRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.GemPC, 0, rewardInfo._HeroPieceTID, true);
            heroIdx     = slot.m_index;
            m_DefenceRewardPool.AddToGrid(slot);
        }
        
        for (int iMon = 0; iMon < GameDefine.BATTLE_RESULT_MONEY_ICON_CNT; ++iMon)
        {
            if (0 >= rewardInfo._Money[iMon])
            {
                continue;
            }

            slot = m_DefenceRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.Gold, 0, (uint)iMon);

            moneyIdx[iMon]  = slot.m_index;
            m_DefenceRewardPool.AddToGrid(slot);
        }
        
        for (int iItem = 0; iItem < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iItem)
        {
            if (0 == rewardInfo._Rune[iItem])
            {
                continue;
            }

            slot = m_DefenceRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.RuneFire, 0, (uint)iItem);

            runeIdx[iItem]  = slot.m_index;
            m_DefenceRewardPool.AddToGrid(slot);
        }
        
        for (int iItem = 0; iItem < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iItem)
        {
            if (0 == rewardInfo._AncientItem[iItem])
            {
                continue;
            }

            slot = m_DefenceRewardPool.GetFrameInstance();
            slot.Init(IconResourceKind.SageStone, 0, (uint)iItem);
            ancientItemIdx[iItem] = slot.m_index;
            m_DefenceRewardPool.AddToGrid(slot);
        }
        
        // Time is clamped at m_fDuration, so the last frame uses a ratio of exactly 1 and every
        // slot ends on its full amount. With frames of 0.3 s, the ratios run 0.3, 0.6, 0.9 and
        // then 1.
        float fTime = 0.0f;
        while (fTime < m_fDuration)
        {
            fTime += Time.deltaTime;
            if (fTime > m_fDuration)
            {
                fTime = m_fDuration;
            }

            float fRatio = (fTime / m_fDuration);

            if (-1 < cashIdx)
            {
                m_DefenceRewardPool.GetFrameByIndex(cashIdx).SetRewardCount((ulong)(rewardInfo._Cash * fRatio));
            }

            if (-1 < heroIdx)
            {
                m_DefenceRewardPool.GetFrameByIndex(heroIdx).SetRewardCount((ulong)(rewardInfo._HeroPieceCnt * fRatio));
            }

            for (int iMon = 0; iMon < GameDefine.BATTLE_RESULT_MONEY_ICON_CNT; ++iMon)
            {
                if (moneyIdx[iMon] == -1)
                {
                    continue;
                }
                m_DefenceRewardPool.GetFrameByIndex(moneyIdx[iMon]).SetRewardCount((ulong)(rewardInfo._Money[iMon] * fRatio));
            }

            for (int iItem = 0; iItem < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iItem)
            {
                if (runeIdx[iItem] == -1)
                {
                    continue;
                }
                m_DefenceRewardPool.GetFrameByIndex(runeIdx[iItem]).SetRewardCount((ulong)(rewardInfo._Rune[iItem] * fRatio));
            }
            
            for (int iItem = 0; iItem < GameDefine.BATTLE_RESULT_ITEM_ICON_CNT; ++iItem)
            {
                if (ancientItemIdx[iItem] == -1)
                {
                    continue;
                }
                m_DefenceRewardPool.GetFrameByIndex(ancientItemIdx[iItem]).SetRewardCount((ulong)(rewardInfo._AncientItem[iItem] * fRatio));
            }
            // Waits one frame between updates.
            yield return null;
        }
        // Here the grid is laid out only after the count-up has finished.
        m_DefenceRewardPool.RefreshGrid();

        // The defence empty label shows only if no slot was added.
        if( 0 == m_DefenceRewardPool.GridCount )
        {
            UtilGameObject.SetActive(m_DefenceEmptyRewardLab.gameObject, true);
        }
    }

    /// <summary>
    /// Shows the back button that Open hid, and moves the occupation tutorial on to its end-battle
    /// step.
    /// </summary>
    public void CallBack_RewardBtn()
    {
        if (!m_BackBtn.activeSelf)
        {
            m_BackBtn.SetActive(true);
        }

        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation))
        {
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectEndBattle);
        }
    }
    #endregion

    #region =============================== Utill ===============================
    /// <summary>
    /// Pairs a shop product type with its count, its index and the matching icon kind; a type with
    /// no case keeps m_ResourceKind at Max.
    /// </summary>
    private class DefenceReward
    {
        public DefenceReward(ShopProductType type, ulong count, uint index)
        {
            m_Type = type;
            m_Count = count;
            m_Index = index;
            switch (type)
            {
                case ShopProductType.BATTLESTONE:
                    m_ResourceKind = IconResourceKind.BattleStone;
                    break;
                case ShopProductType.CashPC:
                    m_ResourceKind = IconResourceKind.GemPC;
                    break;
                case ShopProductType.EXP:
                    m_ResourceKind = IconResourceKind.Exp;
                    break;
                case ShopProductType.MONEY:
                    m_ResourceKind = IconResourceKind.Gold;
                    break;
                case ShopProductType.Rune:
                    m_ResourceKind = IconResourceKind.RuneFire;
                    break;
                case ShopProductType.Trophy:
                    m_ResourceKind = IconResourceKind.Trophy;
                    break;
            }
        }
        public ShopProductType m_Type { get; set; }
        public ulong m_Count { get; set; }
        public uint m_Index { get; set; }
        public IconResourceKind m_ResourceKind = IconResourceKind.Max;
    }
    #endregion
}
