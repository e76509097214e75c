/*
 * The race skill tower: it sits at a fixed terrain spot and opens the race skill upgrade window as
 * its action. For the owner it shows an upgrade HUD whenever any race skill, or failing that any
 * defence skill, can be taken to its next level. While a skill upgrade is running, DoBoost offers
 * to finish it for cash through a message box. MsgCB_ConfirmBoostConstruction then either zeroes
 * the remaining time or opens the cash shop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StructureRaceSkill : StructureBase
{
    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew)) {
            return false;
        }

        m_eSelectMenuType   = StructureBase.SelectMenuType.ThreeBtn;    // text_Upgrade | action | text_Cancel
        m_eActionType       = StructureBase.ActionType.BasicAction;

        // Position and rotation always come from the terrain's skill tower spot, not from the
        // saved object info.
        m_Transform.localPosition   = GameMgr.Terrain.m_vSkillTowerPos;
        m_Transform.localRotation   = GameMgr.Terrain.m_qSkillTowerRot;

        return true;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (m_ExecHUD) {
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

        // The upgrade HUD is hidden while selected. UnSelect restores it unless the map editor is
        // active.
        if (m_ExecHUD) {
            m_ExecHUD.SetActive(false);
        }
    }

    public override void UnSelect()
    {
        base.UnSelect();

        if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode)) {
            return;
        }

        if (m_bUpgradableHUD && m_ExecHUD) {
            m_ExecHUD.SetActive(true);
        }
    }

    protected override void InitHUD()
    {
        base.InitHUD();

        if (m_Own) {
            // Only owned towers get the upgrade HUD. CheckUpgradable then decides whether it is
            // shown.
            m_ExecHUD = new StructureExecStateHUD(UIMgr.GetString("&(UI_WORD_UPGRADE)"));
            CheckUpgradable();
        }
    }

    protected override bool IsUpdateHUDPos()
    {
        if (base.IsUpdateHUDPos()) {
            return true;
        } else {
            //HUD List Visible
            return m_bUpgradableHUD && m_ExecHUD ? m_ExecHUD.IsActive() : false;
        }
    }

    protected override void UpdateHUD()
    {
        base.UpdateHUD();

        if (!m_Own) {
            return;
        }

        if (GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode)) {
            return;
        }

        if (m_ExecHUD && m_bUpgradableHUD) {
            // While working, upgrading or building, the upgrade HUD is hidden.
            if (IsWorking() || IsUpgrading() || IsBuilding()) {
                if (m_ExecHUD.IsActive()) {
                    m_ExecHUD.SetActive(false);
                }
            } else {
                // The HUD is not re-shown while selected, because Select hid it.
                if (!m_ExecHUD.IsActive() && !m_bSelected) {
                    m_ExecHUD.SetActive(true);
                }

                if (m_ExecHUD.IsActive()) {
                    // Each race has its own HUD offset. Any other race value leaves the HUD where
                    // it was.
                    switch ((RaceType)m_Table.Race) {
                    case RaceType.HUNTERS:  m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDRaceSkillHPos); break;
                    case RaceType.EVOLVERS: m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDRaceSkillEPos); break;
                    case RaceType.UNITES:   m_ExecHUD.UpdateTransform(this, GameMgr.GameSetting.HUDRaceSkillUPos); break;
                    }
                }
            }
        }
    }

    // HUD Menu. --------------------------------------------- //
    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        // upgrade.
        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refStructureSelect_Normal, "ActionBtn", true);
        // Both menus' action buttons open the upgrade window. The three-button menu also binds
        // cancel.
        UIMgr.RegisterBtnEvent(this, "DoAction", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "ActionBtn", true);

        // cancel.
        UIMgr.RegisterBtnEvent(this, "DoCancel", m_StructureHUD.m_refSelect_Boost_ThreeBtn, "CancelBtn");
    }

    public override void DoAction()
    {
        base.DoAction();
        
        RaceSkillUpgradeUI ui = GameMgr.UI.Get("UIRaceSkillUpgrade") as RaceSkillUpgradeUI;
        ui.Open(m_Info._ID);
    }

    protected override string GetJobTargetName()
    {
        // This returns the name of the skill being upgraded, or an empty string if there is no job
        // or no table row.
        if (m_JobInfo == null) {
            return string.Empty;
        }

        TableSkillData tableSkill = GameMgr.TableSkill.Get(m_JobInfo.m_StructureJob._Tid);

        if (tableSkill == null) {
            return string.Empty;
        }

        return tableSkill.Name;
    }

    public override void DoBoost()
    {
        base.DoBoost();

        // upgrade.
        if (m_eStatus == StructureStatus.Working) {
            JobInfo jobInfo;
            if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo)) {
                TableSkillData tableSkill      = null;
                TableSkillValueData tableSkillValue = null;

                // The table row is looked up for the level being upgraded to: the current upgrade
                // level plus 1, so level 3 looks up level 4.
                SkillMgr.GetSkillTable(jobInfo.m_StructureJob._Tid, (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Skill, jobInfo.m_StructureJob._Tid) + 1), ref tableSkill, ref tableSkillValue);

                if (tableSkill == null || tableSkillValue == null) {
                    return;
                }

                uint needCashAmount;
                uint needCashTime;

                // The cash price comes from the remaining seconds and the full upgrade time of
                // that level.
                GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, tableSkillValue.UpgradeTime, out needCashAmount, out needCashTime, (byte)MoneyType.Cash);

                string msgContent = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(needCashTime), UIMgr.GetString(tableSkill.Name));

                // The confirm callback receives the amount and time back through the button
                // parameters.
                MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", msgContent, needCashAmount, needCashTime, MsgCB_ConfirmBoostConstruction);

                GameMgr.Message.MessageBoxUI(param, false, true);
            }
        }
    }

    private void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint needCashAmount = 0;
        uint needCashTime   = 0;

        object[] data;
        // The amount and time are read from entries 0 and 1 of the Btn parameter, and stay 0 if it
        // is missing.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out data)) {
            if (data[0] != null) {
                needCashAmount = Convert.ToUInt32(data[0]);
            }

            if (data[1] != null) {
                needCashTime = Convert.ToUInt32(data[1]);
            }
        }

        // With enough cash, the job's remaining time is zeroed and sent as a boost. Otherwise the
        // cash shop opens.
        if (GameMgr.Money.IsHavingEnoughCash(needCashTime) == true) {
            JobInfo jobInfo;
            if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo)) {
                jobInfo.m_StructureJob._RemainSec = 0;
                SetStructureJobUpdateTime(jobInfo.m_StructureJob, CashUseFlag.Boost);
            }
        } else {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
    }

    // Additional Object. ----------------------------------- //
    protected override void InitAdditionalObjectAttachFn()
    {
        // upgrade mark.
        if (m_Own) {
            // The upgradeable mark is attached only for the owner.
            m_fnCoAttach[(int)StructureBase.AdditionalObjectType.UpgradeableMark] = AttachAdditionalObjectUpgradableMark;
        }
    }
    

    /// <summary>
    /// upgrade condition.
    /// </summary>
    public override bool CheckUpgradable()
    {
        if (!base.CheckUpgradable()) {
            return false;
        }

        // The base structure's level serves as the player level for skill unlocks.
        ushort playerLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.BASE);
        ushort skillLv  = m_Info._Lv;

        TableRaceData tableRace = GameMgr.TableRace.Get((uint)GameMgr.PcOwn.Race);

        // Without a race row, the method returns false and leaves the HUD untouched.
        if (tableRace == null) {
            return false;
        }

        for (int i = 0; i < tableRace.SkillTID.Count; ++i) {
            TableSkillData tableSkill      = null;
            TableSkillValueData tableSkillValue = null;

            SkillMgr.GetSkillTable(tableRace.SkillTID[i], (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Skill, tableRace.SkillTID[i]) + 1), ref tableSkill, ref tableSkillValue);

            if (tableSkill == null || tableSkillValue == null) {
                continue;
            }

            // A skill qualifies when it is unlocked at the base level, its next level's limit does
            // not exceed the tower level, and IsHavingEnoughMoney returns 0 for its cost.
            if (tableSkill.OpenLv <= playerLv && tableSkillValue.UpgradeLimitLv <= skillLv && GameMgr.Money.IsHavingEnoughMoney(tableSkillValue.ReqMoney, 0) == 0) {
                m_bUpgradableHUD = true;
                break;
            }
        }

        if (m_bUpgradableHUD == false) {
            // Defence skills are checked only when no race skill qualified.
            for (int i = 0; i < tableRace.DefenceSkillTID.Count; ++i) {
                TableSkillData tableSkill      = null;
                TableSkillValueData tableSkillValue = null;

                SkillMgr.GetSkillTable(tableRace.DefenceSkillTID[i], (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.Skill, tableRace.DefenceSkillTID[i]) + 1), ref tableSkill, ref tableSkillValue);

                if (tableSkill == null || tableSkillValue == null) {
                    continue;
                }

                if (tableSkill.OpenLv <= playerLv && tableSkillValue.UpgradeLimitLv <= skillLv && GameMgr.Money.IsHavingEnoughMoney(tableSkillValue.ReqMoney, 0) == 0) {
                    m_bUpgradableHUD = true;
                    break;
                }
            }
        }

        // The upgrade HUD's visibility follows the result of the checks above.
        if (m_ExecHUD) {
            m_ExecHUD.SetActive(m_bUpgradableHUD);
        }

        return true;
    }
    // ------------------------------------------------------------------------ //
}
