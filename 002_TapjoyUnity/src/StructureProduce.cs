/*
 * A resource structure that builds up one money type at its table's hourly output, capped at
 * capacity, and lets the owner collect it into their wallet. LoadComplete finds the money type
 * from the table's property bit and seeds the stored amount from the saved elapsed seconds. Update
 * adds one second of output at a time and enables the collect buttons once enough has built up.
 * Collect takes only as much as the wallet has room for, scales the saved elapsed time to match
 * what remains, and sends a gather request. RecvCollectMoney handles the reply.
 */
using UnityEngine;

public class StructureProduce : StructureBase
{
    /// <summary>
    /// This stays None unless the table's Property equals exactly one money type's bit.
    /// </summary>
    public MoneyType m_eMoneyType = MoneyType.None;

    /// <summary>
    /// Uncollected amount, kept fractional so that per-second output below 1 still accumulates.
    /// </summary>
    private float m_fProducedMoney = 0f;
    /// <summary>
    /// Leftover frame time carried toward the next whole second.
    /// </summary>
    private float m_fSecond        = 0f;
    private UIButton m_kCollectBtn;
    private bool m_bCollectable;


    // - public.
    // ----------------------------------------------------------------------------------------- //
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew)) {
            return false;
        }

        m_eSelectMenuType = StructureBase.SelectMenuType.ThreeBtn;  // text_Upgarde | action | text_Cancel
        m_eActionType     = StructureBase.ActionType.Money;

        if (GameMgr.IsGameMode()) {
            for (int i = 0; i < (int)MoneyType.Count; ++i) {
                // For example, Property 4 matches i = 2. A value with several bits set matches no
                // type, so loading fails below.
                if (table.Property == (uint)(0x01 << i)) {
                    m_eMoneyType = (MoneyType)i;
                }

                // for replace icon.
                if (m_StructureHUD.m_StructureActionBtn) {
                    UISprite structureActionUIIcon = m_StructureHUD.m_StructureActionBtn.transform.Find("MoneyIcon").GetComponent<UISprite>();
                    GameMgr.Icon.SetIcon(structureActionUIIcon, IconMgr.Type.Common, string.Format("Icon_{0}", m_eMoneyType));
                }
            }

            if (m_eMoneyType == MoneyType.None) {
                return false;
            }

            if (m_StructureHUD.m_StructureActionBtn) {
                EventDelegate.Add(m_StructureHUD.m_StructureActionBtn.onClick, new EventDelegate(this, "Collect"));
            }

            // Output is per hour. For example, Output 360 with 1800 elapsed seconds gives 180,
            // which is then capped at capacity.
            m_fProducedMoney = (float)(m_TableLvStat.Output * m_StructureInfo._LastCalcElapsedSec / 3600.0f);

            m_fProducedMoney = Mathf.Min((float)m_TableLvStat.MoneyCapacity[(int)m_eMoneyType], m_fProducedMoney);
        }

        return true;
    }

    public override void Update()
    {
        base.Update();

        if (m_Own && GameMgr.IsGameMode()) {
            if (m_eStatus == StructureStatus.Normal || m_eStatus == StructureStatus.Destroyed) {
                if (m_Info != null && !GameMgr.Build.IsTempID(m_Info._ID)) {
                    int moneyType = (int)m_eMoneyType;

                    // Unscaled time keeps production independent of Time.timeScale.
                    m_fSecond += Time.unscaledDeltaTime;

                    // At most one second of output is added per frame. Subtracting 1 keeps the
                    // remainder.
                    if (1 <= m_fSecond) {
                        // For example, Output 360 adds 0.1 per second.
                        m_fProducedMoney += (float)m_TableLvStat.Output / 3600.0f;

                        m_fProducedMoney = Mathf.Min((float)m_TableLvStat.MoneyCapacity[moneyType], m_fProducedMoney);

                        // For example, with capacity 1000, the button turns on once more than 100
                        // has been produced.
                        if (m_TableLvStat.MoneyCapacity[moneyType] * 0.1f < m_fProducedMoney) { //Money의 10%이상 생성되면 Button On.
                            m_bShowStructureActionBtn = true;
                        } else {
                            m_bShowStructureActionBtn = false;
                        }

                        m_fSecond -= 1;
                    }
                        
                    // Collection is allowed only when more than 1 is stored and the wallet is not
                    // full.
                    m_bCollectable = 1f < m_fProducedMoney && GameMgr.PcOwn.MaxMoney[moneyType] > GameMgr.PcOwn.CurrentMoney[moneyType];

                    if (m_bSelected && m_kCollectBtn) {
                        m_kCollectBtn.isEnabled = m_bCollectable;
                    }

                    if(m_bShowStructureActionBtn && m_StructureHUD.m_StructureActionBtn)
                        m_StructureHUD.m_StructureActionBtn.isEnabled = m_bCollectable;

                    // The return skips the reset below. That reset is reached only for other
                    // statuses, a temporary ID, or missing info.
                    return;
                }
            }

            m_bShowStructureActionBtn = false;
        }
    }
    // ----------------------------------------------------------------------------------------- //

    //init Moneyicon.
    private void InitMoneyIcon()
    {
        UISprite icon = m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconMoney").GetComponent<UISprite>();
        GameMgr.Icon.SetIcon(icon, IconMgr.Type.Common, string.Format("Icon_{0}", m_eMoneyType));
    }

    // - HUD Menu. ------------------------------------------ //
    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        InitMoneyIcon();

        m_kCollectBtn = UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);
        m_kCollectBtn.isEnabled = m_StructureHUD.m_StructureActionBtn.isEnabled;
    }

    public override void DoAction()
    {
        Collect();
    }

    public void Collect()
    {
        if (1f < m_fProducedMoney) {
            int moneyType = (int)m_eMoneyType;
            // This is the room left in the player's wallet for this money type.
            ulong maxMoney = GameMgr.PcOwn.MaxMoney[moneyType] - GameMgr.PcOwn.CurrentMoney[moneyType];
            float fTempProduceMoney = m_fProducedMoney;

            if (maxMoney == 0) {
                return;
            }

            if (maxMoney < m_fProducedMoney) {
                // When there is less room than stored money, the elapsed time shrinks to the share
                // left behind. For example, 500 stored and 200 room gives 1000 s × 0.6 = 600 s,
                // leaving 300 stored.
                m_StructureInfo._LastCalcElapsedSec = (uint)(m_StructureInfo._LastCalcElapsedSec * ((m_fProducedMoney - (float)maxMoney) / m_fProducedMoney));

                m_fProducedMoney -= maxMoney;
                fTempProduceMoney -= m_fProducedMoney;
            } else {
                m_fProducedMoney = 0;
                m_StructureInfo._LastCalcElapsedSec = 0;
            }

            // The server's answer arrives through RecvCollectMoney.
            GameMgr.Network.SendStructureGatherMoney(2, m_Info._ID);

            if(m_bShowStructureActionBtn) {
                m_bShowStructureActionBtn = false;
                if(m_kCollectBtn)
                    m_kCollectBtn.isEnabled = false;
            }
        }
    }

    public void RecvCollectMoney(ulong uMoney)
    {
        if (uMoney == 0) {
            // A zero amount from the server clears the local amount, and no icon effect plays for
            // it.
            m_fProducedMoney = 0;
        }

        ShowMoneyIconEffect(uMoney);
    }

   
    // ------------------------------------------------------ //

    public override void UnSelect()
    {
        base.UnSelect();

        if (m_kCollectBtn) {
            // The button is re-enabled on deselection. Update sets its real state again the next
            // time the structure is selected.
            m_kCollectBtn.isEnabled = true;
        }
    }

    public MoneyType GetMoneyType()
    {
        return m_eMoneyType;
    }

    // - IconEffect. ------------------------------------------ //
    public void ShowMoneyIconEffect(ulong uProducedMoney)
    {
        if (uProducedMoney == 0) {
            return;
        }

        PlayObjectSound("Resource");

        IconEffectParam param = new IconEffectParam();

        param.SrcPos    = m_Transform.position;
        // Icons fly along a curve from the structure to this money type's counter in the main UI.
        param.DestPos   = GameMgr.ProcGame.m_MainUI.GetMoneyUITr(m_eMoneyType).position;
        param.Amount    = (ulong)uProducedMoney;
        param.Style     = IconEffectMoveStyle.Curve;
        param.MoneyType = m_eMoneyType;

        GameMgr.ProcGame.ShowIconEffectUI(param);
    }
    // ------------------------------------------------------------------------ //
    // ---------------------------------------------------------------------------------------- //
}
