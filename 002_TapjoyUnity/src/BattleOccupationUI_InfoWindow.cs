/*
 * Detail panel for one occupation stage. Open takes the stage state, its occupation table row and
 * its reward row, stores them, and IntoUI fills in the title, stage name, produce amount, battle
 * cost and reward grid. Title text and produce amount are set only for the locked and wasted
 * states, and reward frames are built only for those two states. The produce amount comes from the
 * player's hall-level row, adjusted by any hall buff. The scout and battle callbacks send requests
 * for the stored stage TID, so they depend on Open having run first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleOccupationUI_InfoWindow : MonoBehaviour
{
    [SerializeField] private GameObject m_ThisGO                = null;
    [SerializeField] private Transform m_WindowBG                   = null;

    [SerializeField] private UILabel m_Title                        = null;
    [SerializeField] private UILabel m_StageName                    = null;
    [SerializeField] private UILabel m_LeftTitle                    = null;
    [SerializeField] private UISprite m_ProduceIcon                   = null;
    [SerializeField] private UILabel m_ProduceAmount                = null;

    [SerializeField] private UIButton m_ScoutBtn                    = null;
    [SerializeField] private UISprite m_BattleCostIcon                = null;
    [SerializeField] private UILabel m_BattleCost                   = null;

    public UIButton m_BattleBtn                                     = null;

    // SWRewardFrame
    // BattleOccupationUI_SelectWindow.cs에서 SetActive로 Frame이 활성화 되있는 상황에서 
    // ClearGrid()가 되야함으로 Awake()에서 초기화를하게 되면 BattleOccupationUI에서 Deactive 하기 때문에
    // Open() at the time of Start()
    private GridPool<GridFrameResource> m_GridPoolSWReward;

    private TableRewardData m_StageTableRewardData;

    private TableBattleOccupationData m_StageTableBattleOccupationData;

    private BattleOccupationState m_StageState;

    public bool IsActive
    {
        get { return m_ThisGO.activeSelf; }
    }

    public void Open(params object[] param)
    {
        // Needs exactly three non-null arguments: state, occupation row and reward row, in that
        // order. Otherwise the window keeps its previous content.
        if (param.Length != 3)
            return;

        if (param[0] == null || param[1] == null || param[2] == null)
            return;

        if (null == m_GridPoolSWReward)
        {
            m_GridPoolSWReward = GridPool<GridFrameResource>.CreateInstance(m_WindowBG, "RewardPool", "RewardFrame", "RewardGrid");
        }

        BattleOccupationState state = (BattleOccupationState)param[0];
        TableBattleOccupationData db_bo = (TableBattleOccupationData)param[1];
        TableRewardData db_rw = (TableRewardData)param[2];

        SetData(state, db_bo, db_rw);

    }

    private void SetData(BattleOccupationState state, TableBattleOccupationData data, TableRewardData rewardData)
    {
        m_StageState = state;
        m_StageTableBattleOccupationData = data;
        m_StageTableRewardData = rewardData;

        IntoUI();
    }

    private void IntoUI()
    {
        // The icon kind is the stage's resource index shifted by 2 in the IconResourceKind enum.
        GameMgr.Icon.SetIcon(m_ProduceIcon, (IconResourceKind)(2 + BattleOccupationUI.GetResourceIndex(m_StageTableBattleOccupationData)));

        // Other states skip both branches, so the title, left title and produce amount keep
        // whatever a previous Open wrote.
        if (m_StageState == BattleOccupationState.LockResource)
        {
            InitOpenUI();
        }
        else if (m_StageState == BattleOccupationState.WasteResource)
        {
            InitRecaptureUI();
        }


        BattleOccupation info;

        // Picking the name: if no info is saved, or the invasion TID is 0, the stage name is used.
        // A nonzero TID uses the invasion row's name, and if that row is missing the label is left
        // unchanged.
        if (GameMgr.PcOwn.m_BattleOccupationInfoDic.TryGetValue(m_StageTableBattleOccupationData.TID, out info))
        {
            if (info._InvasionTid == uint.MinValue)
            {
                m_StageName.text = UIMgr.GetString(m_StageTableBattleOccupationData.Name);
            }
            else
            {
                TableBattleOccupationInvasionData table = GameMgr.TableBattleOccupationInvasion.Get(info._InvasionTid);
                if (table != null)
                {
                    m_StageName.text = UIMgr.GetString(table.Name);
                }
            }
        }
        else
        {
            m_StageName.text = UIMgr.GetString(m_StageTableBattleOccupationData.Name);
        }

        GameMgr.Icon.SetIcon(m_BattleCostIcon, IconResourceKind.Gold);
        m_BattleCost.text = GameMgr.PcOwn.BattleCostString;
        // A result of 0 from IsHavingEnoughMoney is shown white as affordable; any other result
        // turns the cost red.
        m_BattleCost.color = (GameMgr.Money.IsHavingEnoughMoney(GameMgr.PcOwn.BattleCost, MoneyType.Gold) == 0) ? Color.white : Color.red;

        // Both buttons are re-enabled on every fill.
        m_ScoutBtn.isEnabled = m_BattleBtn.isEnabled = true;
        InitRewardUI();
    }

    private void InitOpenUI()
    {
        m_Title.text = UIMgr.GetString("MSG_BATTLE_OC_SW_TITLE_OCCUPATION");
        m_LeftTitle.text = UIMgr.GetString("MSG_BATTLE_OC_WINREWARD");

        UtilGameObject.SetActive(m_ScoutBtn.gameObject, true);
        UtilGameObject.SetActive(m_BattleBtn.gameObject, true);
        m_ProduceAmount.text = UIMgr.MakeCommaNum(GetProduceAmount(m_StageTableBattleOccupationData));
    }

    private void InitRecaptureUI()
    {
        m_Title.text = UIMgr.GetString("MSG_BATTLE_OC_SW_TITLE_RECAPTURE");
        m_LeftTitle.text = UIMgr.GetString("MSG_BATTLE_OC_WINREWARD");

        UtilGameObject.SetActive(m_ScoutBtn.gameObject, true);
        UtilGameObject.SetActive(m_BattleBtn.gameObject, true);
        m_ProduceAmount.text = UIMgr.MakeCommaNum(GetProduceAmount(m_StageTableBattleOccupationData));
    }

    /// <summary>
    /// 샵으로 넘어가서 텍스트로 획득할 수 있는 자원으 구하는 함수
    /// </summary>
    private uint GetProduceAmount(TableBattleOccupationData tblOccupation)
    {
        // Zero is the result for condition stages, unmatched resource kinds and a missing hall
        // row. It also decides whether the buff step below is skipped.
        uint amount = uint.MinValue;
        
        ushort nHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
        
        if (tblOccupation.Type == (byte)BattleOccupationType.Condition)
        {
            return amount;
        }

        // Rows are looked up by the player's current hall level.
        TableBattleOccupationHallData hallData = GameMgr.TableBattleOccupationHall.Get(nHallLevel);
        if (hallData != null)
        {            
            // Material stages pick gold, wood or stone by ResourceKind, and rune stages use the
            // rune value. Any other type or kind stays 0.
            switch ((ResourceType)tblOccupation.ResourceType)
            {
                case ResourceType.Material:
                    if (tblOccupation.ResourceKind == (byte)MaterialResourceKind.Gold)
                    {
                        amount = hallData.AddCollectValueGold;
                    }
                    else if (tblOccupation.ResourceKind == (byte)MaterialResourceKind.Wood)
                    {
                        amount = hallData.AddCollectValueWood;
                    }
                    else if (tblOccupation.ResourceKind == (byte)MaterialResourceKind.Stone)
                    {
                        amount = hallData.AddCollectValueStone;
                    }
                    break;
                case ResourceType.Rune:
                    amount = hallData.AddCollectValueRune;
                    break;
            }
        }

        // 점령기에 버프가 있다면 버프의 영향을 받은 값으로 출력
        if (uint.MinValue < amount)
        {
            // The buff helper works on an int passed by ref, so the value round-trips through int.
            // For example, a hall gold value of 500 goes in as 500, and the method returns
            // whatever the helper writes back.
            int pcbuffAddValue = (int)amount;
            GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.EffectStructureHall, (byte)1, (byte)BattleOccupationResourceManagement.g_PcBuffTargetKind, ref pcbuffAddValue);
            amount = (uint)pcbuffAddValue;
        }

        return amount;
    }

    private void InitRewardUI()
    {
        // Only locked and wasted stages show rewards; for other states the grid is not even
        // cleared.
        if (m_StageState != BattleOccupationState.LockResource && m_StageState != BattleOccupationState.WasteResource)
            return;

        // Clears earlier frames before the null checks below, so a stage without reward data shows
        // an empty grid.
        m_GridPoolSWReward.ClearGrid(true);

        if (null == m_StageTableRewardData)
            return;

        Dictionary<ShopProductType, object> dic =
            GameMgr.Table.GetRewardUsedItemDatas(m_StageTableRewardData);

        if (null == dic)
            return;

        // Without a hall, the method shows a message box and stops, leaving the grid empty.
        StructureHall hall = GameMgr.PcOwn.GetHallStructure();
        if(null == hall)
        {
            GameMgr.Message.SimpleMsgBox("오류", "홀이 없다구?!");
            return;
        }


        // Walks product types in enum order. Only Gold and Rune entries add frames; other entries
        // are skipped.
        for (ShopProductType idb = 0; idb < ShopProductType.TotalCount; ++idb)
        {
            if (false == dic.ContainsKey(idb))
                continue;

            if (idb == ShopProductType.Gold)
            {
                // The Gold entry must hold a MoneyType-to-ulong dictionary, or the cast throws.
                Dictionary<MoneyType, ulong> moneyItemData = (Dictionary<MoneyType, ulong>)dic[idb];

                for (MoneyType idml = MoneyType.Gold; idml < MoneyType.MaxCount; ++idml)
                {
                    if (!moneyItemData.ContainsKey(idml))
                        continue;

                    // Zero amounts get no frame, so a reward made only of zeros leaves the grid
                    // empty.
                    if (moneyItemData[idml] == 0)
                        continue;

                    GridFrameResource frameResource = m_GridPoolSWReward.GetFrameInstance();
                    // Every money type uses the gold icon kind, with the money type index passed
                    // as the last argument.
                    frameResource.Init(IconResourceKind.Gold, moneyItemData[idml], GlobalValue.LABEL_WHITE, (int)idml);
                    m_GridPoolSWReward.AddToGrid(frameResource);
                }
            }
            else if (idb == ShopProductType.Rune)
            {
                Dictionary<RuneType, uint> runeItemData = (Dictionary<RuneType, uint>)dic[idb];

                for (RuneType idrl = RuneType.BloodRune; idrl < RuneType.MaxCount; ++idrl)
                {
                    if (!runeItemData.ContainsKey(idrl))
                        continue;

                    if (runeItemData[idrl] == 0)
                        continue;

                    GridFrameResource frameResource = m_GridPoolSWReward.GetFrameInstance();
                    // Every rune type uses the RuneFire icon kind, with the rune type index passed
                    // as the last argument.
                    frameResource.Init(IconResourceKind.RuneFire, runeItemData[idrl], GlobalValue.LABEL_WHITE, (int)idrl);
                    m_GridPoolSWReward.AddToGrid(frameResource);
                }
            }
        }
    }

    public void Callback_SW_Select_ClickScout()
    {
        // Registers the battle start and end event before sending the scouting request, the same
        // order the battle callback uses.
        UtilGameUI.AddBattleStartEndEvent();
        GameMgr.ProcGame.SendBattleScouting(BattleType.BattleOccupation, m_StageTableBattleOccupationData.TID, false);
    }

    public void Callback_SW_Select_ClickBattle()
    {
        // A failed attack check returns before the start-end event is added or any request is
        // sent.
        if(false == UtilGameUI.CheckAttackable(BattleType.BattleOccupation))
        {
            return;
        }

        UtilGameUI.AddBattleStartEndEvent();
        GameMgr.ProcGame.SendBattleReady(BattleType.BattleOccupation, m_StageTableBattleOccupationData.TID, false);

        // While the occupation tutorial runs, it moves to its loading-wait step after the ready
        // request goes out.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BattleOccupation))
        {
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.WaitLoading);
        }
    }
}
