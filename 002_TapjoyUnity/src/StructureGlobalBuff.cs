/*
 * Drives the structure that opens the global buff UI: after load it uses a three-button menu, and
 * its action button opens StructureGlobalBuffUI for this object's ID. For the owner it shows an
 * "upgrade" exec HUD while some global buff's next level is within reach. CheckUpgradable sets
 * that flag; Select, UnSelect and UpdateHUD then show or hide the HUD by selection, map-edit mode
 * and whether the building is busy. DoBoost prices finishing the running buff job and asks for
 * confirmation. The message box callback then spends cash or opens the cash shop.
 */
using UnityEngine;
using System.Collections.Generic;

public class StructureGlobalBuff : StructureBase
{
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (base.LoadComplete(info, table, bNew) == false)
            return false;

        m_eSelectMenuType = SelectMenuType.ThreeBtn;

        m_eActionType = ActionType.BasicAction;

        return true;
    }

    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        // The normal select menu and the boost three-button menu both route ActionBtn to DoAction;
        // only the boost menu also has a cancel button.
        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);

        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true);
        UIMgr.RegisterBtnEvent(this, "DoCancel", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "CancelBtn", true);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Hides the exec HUD and drops the reference after the base teardown so no later call
        // reaches it.
        if (m_ExecHUD)
        {
            m_ExecHUD.SetActive(false);
            m_ExecHUD = null;
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Select()
    {
        base.Select();

        // The exec HUD is hidden while selected; UnSelect and UpdateHUD bring it back.
        if (m_ExecHUD)
            m_ExecHUD.SetActive(false);
    }

    public override void UnSelect()
    {
        base.UnSelect();

        // In map edit mode the upgrade HUD stays hidden after deselection.
        if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))
            return;

        if (m_bUpgradableHUD)
        {
            if (m_ExecHUD)
                m_ExecHUD.SetActive(true);
        }
    }

    public override void DoAction()
    {
        base.DoAction();

        StructureGlobalBuffUI ui = GameMgr.UI.Get("UIStructureGlobalBuff") as StructureGlobalBuffUI;
        // The cast result is used without a check, so a "UIStructureGlobalBuff" entry of another
        // type would throw here.
        ui.Open(m_Info._ID);
    }

    protected override string GetJobTargetName()
    {
        if (m_JobInfo == null) return string.Empty;

        // The job name is the name of the next buff level for the job's table ID; no job or no
        // next level gives an empty string.
        TableGlobalBuffData next = GameMgr.PcOwn.m_GlobalBuffMgr.GetNextGlobalBuffData(m_JobInfo.m_StructureJob._Tid);
        if (next == null) return string.Empty;

        return StructureGlobalBuffUI.GetBuffNameFromTypeAndKind((GlobalBuffType)next.Type, next.Kind);
    }

    protected override void InitHUD()
    {
        base.InitHUD();

        if (m_Own)
        {
            // Only the owner gets the upgrade exec HUD, and CheckUpgradable runs right away so it
            // starts shown or hidden.
            m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("&(UI_WORD_UPGRADE)"));
            CheckUpgradable();
        }
    }

    protected override bool IsUpdateHUDPos()
    {
        if (base.IsUpdateHUDPos())
            return true;

        // Reports a position update while the upgrade HUD is flagged, exists and is active;
        // otherwise only the base decides.
        return m_bUpgradableHUD && m_ExecHUD ? m_ExecHUD.IsActive() : false;
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        if (!m_Own)
            return;

        if(GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode))
            return;

        if (m_ExecHUD && m_bUpgradableHUD)
        {
            // While working, upgrading or building, the upgrade HUD is hidden and not
            // repositioned.
            if (IsWorking() || IsUpgrading() || IsBuilding())
            {
                if (m_ExecHUD.IsActive())
                    m_ExecHUD.SetActive(false);

                return;
            }

            // Reshown only when not selected, so the select menu and the upgrade HUD are not both
            // visible.
            if (!m_ExecHUD.IsActive() && !m_bSelected)
            {
                m_ExecHUD.SetActive(true);
            }

            if (m_ExecHUD.IsActive())
            {
                m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDUpgradePos);
            }
        }
    }


    public override void DoBoost()
    {
        base.DoBoost();

        JobInfo info;
        // Pricing applies only while a job is running and its job info exists; otherwise no box is
        // shown.
        if (m_eStatus == StructureStatus.Working
            && GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out info))
        {
            TableGlobalBuffData next = GameMgr.PcOwn.m_GlobalBuffMgr.GetNextGlobalBuffData(info.m_StructureJob._Tid);
            if (next == null)
                return;

            string buffName = StructureGlobalBuffUI.GetBuffNameFromTypeAndKind((GlobalBuffType)next.Type, next.Kind);

            uint cash;
            uint cashDiscount;
            // Price comes from the job's remaining seconds against the next level's full ReqTime;
            // the discounted amount is shown in the text and both amounts go into the cash box.
            GameMgr.Money.GetNeedCashAmountTime(info.m_StructureJob._RemainSec, next.ReqTime, out cash, out cashDiscount);

            string strContents = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(cashDiscount), buffName);
            MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", strContents, cash, cashDiscount, MsgCB_ConfirmBoostConstruction);

            GameMgr.Message.MessageBoxUI(param);
        }
    }

    private void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint curCash = 0;
        uint needCash = 0;
        // The box passes current and needed cash as the first two Btn entries; any that is absent
        // stays 0.
        if (_param != null)
        {
            object[] objArr;
            if (_param.TryGetValue(MessageMgr.ParamType.Btn, out objArr))
            {
                if (objArr[0] != null)
                    curCash = System.Convert.ToUInt32(objArr[0]);
                if (objArr[1] != null)
                    needCash = System.Convert.ToUInt32(objArr[1]);
            }
        }

        if (GameMgr.Money.IsHavingEnoughCash(needCash))
        {
            JobInfo info;
            if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out info))
            {
                // Zeroing the remaining seconds and sending the job with the cash flag finishes it
                // at once; the job info is fetched again because the running job may have changed
                // while the box was open.
                info.m_StructureJob._RemainSec = 0;
                SetStructureJobUpdateTime(info.m_StructureJob, CashUseFlag.IsCash);
            }
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true);
        }
    }

    public override bool CheckUpgradable()
    {
        if (!base.CheckUpgradable()) return false;

        ushort level = m_Info._Lv;

        var enumerator = GameMgr.TableGBStructure.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var value = enumerator.Current.Value as TableGBStructureData;
            byte gbLevel = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GB, value.TID);
            // A level of 0 counts as 1, and an active upgrade moves the check one level up; e.g.
            // base GlobalBuff 100, level 2, upgrade active gives table key 103.
            if (gbLevel == 0)
                gbLevel = 1;
            byte nextGbLevel = GameMgr.PcOwn.IsActiveUpgrade(UpgradeType.GB, value.TID) == true ? (byte)(gbLevel + 1) : gbLevel;

            TableGlobalBuffData gb = GameMgr.TableGlobalBuff.Get((uint)(value.GlobalBuff + nextGbLevel));
            if (gb == null)
                continue;

            // Stops at the first buff whose level limit this structure meets and whose battle
            // stone cost is affordable; the loop only ever sets the flag to true.
            if (level >= gb.LimitLevel 
                && GameMgr.Money.IsHavingEnoughBattleStone(gb.ReqBattleStone))
            {
                m_bUpgradableHUD = true;
                break;
            }
        }

        if (m_ExecHUD)
            m_ExecHUD.SetActive(m_bUpgradableHUD);

        return true;
    }
}
