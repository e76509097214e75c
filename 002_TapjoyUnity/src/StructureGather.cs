/*
 * Runs a gather structure on the map: once loaded, it shows, updates and hides a per-structure
 * gather HUD and answers selection. It also reads its level stat row to give requirement text and
 * cash prices. LoadComplete must succeed first, because OnEnable bails out until m_bLoadComplete
 * is set. Every HUD call goes through the private GatherHUDInstance, which InitHUD fills only in
 * game mode. StartGather and EndGather clear the selection, and EndGather also hides the HUD.
 */
using UnityEngine;
using System;

public class StructureGather : StructureBase
{
    /// <summary>
    /// Created with the structure, so the null checks below pass unless something clears it;
    /// InitHUD and UpdateHUD feed it the UI name, table, ID, selection and HUD transform values.
    /// </summary>
    private GatherHUDInstance m_GatherObject = new GatherHUDInstance();

    public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        // Only the player's own gather structures are moved under the player's gather root; others
        // keep their parent.
        if (m_Own)
            m_Transform.parent = GameMgr.Pc.m_PcOwnStructureGatherRoot.transform;

        this.tag = "Tag_Gather";
        this.gameObject.layer = InputMgr.s_LayerStructure;

        return true;
    }

    public override void OnEnable()
    {
        base.OnEnable();

        if (m_bLoadComplete == false)
            return;

        // Each guard shows a warning box and returns, so a missing manager, table or info leaves
        // the HUD in its current state instead of throwing.
        if(GameMgr.Gather == null)
        {
            GameMgr.Message.SimpleMsgBox("Warning", "GameMgr.Gather == null on StructureGather.OnEnable()");
            return;
        }

        if (m_Table == null)
        {
            GameMgr.Message.SimpleMsgBox("Warning", "m_Table == null on StructureGather.OnEnable()");
            return;
        }

        if (m_Info == null)
        {
            GameMgr.Message.SimpleMsgBox("Warning", "m_Info == null on StructureGather.OnEnable()");
            return;
        }

        GatherInfo info = GameMgr.Gather.GetGatherInfo(m_Table.Type, m_Info._ID);
        if (info != null)
        {
            // The HUD is turned on only when the stored gather state flag is 1; any other flag, or
            // no GatherInfo, leaves it as it is.
            if (info.m_StateFlag == 1)
                m_GatherObject.SetActiveHUD(true);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        if(m_GatherObject != null)
            m_GatherObject.SetActiveHUD(false);
    }

    public override void Update()
    {
        // Replaces the base Update without calling it, so this structure does nothing per frame
        // except refresh its HUD, and only in game mode.
        if (GameMgr.IsGameMode())
        {
            UpdateHUD();
        }
    }

    protected override void InitHUD()
    {
        if (GameMgr.IsGameMode())
        {
            if(m_GatherObject != null)
                m_GatherObject.InitHUD(GetUIName(), GatherType.Structure);
        }
    }

    protected override void UpdateHUD()
    {
        // Skips the transform work until something sets m_bNeedHUDUpdate; CalculateHUDTransform
        // must run first so the HUD gets this frame's top, bottom and scale values.
        if (!m_bNeedHUDUpdate)
            return;

        CalculateHUDTransform();

        if(m_GatherObject != null)
            m_GatherObject.UpdateHUD(m_Table, m_Info._ID, m_bSelected, m_HUDTop, m_HUDBottom, m_HUDScale, m_HUDMenuScale);
    }

    protected override void InitAdditionalObjectAttachFn()
    {
    }

    public override void Select()
    {
        m_bSelected = true;
        m_ObjectColor.StartFlicker(Color.gray, 0.0f, 0.5f);

        m_Scaling.enabled = true;

        PlayObjectSound("Select");

        if (m_StructureEffect)
            m_StructureEffect.LoadActionEffect(TableManager.GlobalType.ActionEffectType.Select, this);
    }

    public override void UnSelect()
    {
        m_bSelected = false;
        m_ObjectColor.EndFlicker();

        m_Scaling.enabled = false;
    }

        public string GetTextReqMoneyAmount()
        {
            TableObjectLvStatData table = GameMgr.Table.GetObjectLvStatData(m_Info);
            if(table == null)
                return string.Empty;

            if(table.ReqMoney.Count <= 0)
                return string.Empty;

            // Only the first ReqMoney entry is shown, comma-formatted; an empty list or a missing
            // stat row gives an empty string.
            return UIMgr.MakeCommaNum(table.ReqMoney[0]);
         }

    public string GetTextReqWorkerCount()
    {
        TableObjectLvStatData table = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (table == null)
            return string.Empty;

        return UIMgr.MakeCommaNum(table.ReqWorker);
    }

    private uint GetGatherTimeFromTable()
    {
        TableObjectLvStatData table = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (table == null)
            return 0;

        return table.BuildTime;
    }

    public void GetNeedGatherCash(uint leftTime, out uint cash, out uint cashDiscount)
    {
        TableObjectLvStatData table = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (table == null)
        {
            cash = cashDiscount = 0;
            return;
        }

        // Elapsed time is the build time minus what is left, e.g. BuildTime 600 and leftTime 200
        // give 400, which is passed with the total 600 and the worker count to price the remaining
        // time.
        uint elapseTime = table.BuildTime - leftTime;

        GameMgr.Money.GetNeedCashAmountTime(elapseTime, table.BuildTime, 
                                            out cash, out cashDiscount, table.ReqWorker);
    }

    public void SetActiveNameLabel(bool active)
    {
        if(m_GatherObject != null)
            m_GatherObject.SetActiveNameLabel(active);
    }

    public void StartGather()
    {
        UnSelect();
    }

    public void EndGather()
    {
        // The shared gather HUD is cleared only when this structure was the selected one; other
        // selected gather structures keep their menu.
        if (m_bSelected)
            GameMgr.ProcGame.m_GatherHUD.DeactiveAll();

        UnSelect();

        if (m_GatherObject != null)
            m_GatherObject.SetActiveHUD(false);

        m_bSelected = false;
    }
}
