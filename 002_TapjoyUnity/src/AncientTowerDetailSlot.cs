/*
 * Fills one list entry for a tower at a given level. It looks up that level's stat row and shape,
 * shows the icon, level name and build time, then rebuilds a grid of required ancient items from a
 * template slot. The stored stat row is passed back to the caller through the select and info
 * callbacks. Both callbacks stay unset until a successful Init, so button clicks do nothing before
 * then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AncientTowerDetailSlot : WrapContentSlot
{
    /// <summary>
    /// The material view scrolls only when the grid holds more than this many slots; three or fewer
    /// stay fixed.
    /// </summary>
    const int               m_ScrollMinSlotCount = 3;

    [SerializeField] private UILabel            m_TowerName;
    [SerializeField] private UISprite           m_TowerIcon;
    [SerializeField] private UIScrollView       m_MaterialScrollView;
    [SerializeField] private UIGrid             m_MaterialGrid;
    [SerializeField] private UILabel            m_Time;

    private TableObjectLvStatData               m_Data = null;
    private System.Action<TableObjectLvStatData> m_ActionSelect = null;
    private System.Action<TableObjectLvStatData> m_ActionInfo = null;
    private AncientPartsSlot                    m_Slot = null;

    public void Init(TableObjectData data, System.UInt32 lv, AncientPartsSlot slotItem, System.Action<TableObjectLvStatData> actionSelect, System.Action<TableObjectLvStatData> actionInfo)
    {
        // Any null argument returns before base.Init, leaving values from a previous call in
        // place.
        if (data == null || actionSelect == null || actionInfo == null || slotItem == null)
            return;

        base.Init();
        m_ActionSelect = actionSelect;
        m_ActionInfo = actionInfo;
        m_Slot = slotItem;

        // Level rows are keyed by the tower id plus the level, e.g. TID 1000 at level 3 looks up
        // row 1003.
        System.UInt32 LvID = (data.TID + lv);

        m_Data = GameMgr.TableObjectLvStat.Get(LvID);
        var shapeTable = m_Data != null ? GameMgr.TableShape.Get(m_Data.ShapeTID) : null;
        // If either lookup fails, the name, icon, time and material grid keep whatever they showed
        // before.
        if(m_Data != null && shapeTable != null)
        {
            GameMgr.Icon.SetIcon(m_TowerIcon, IconMgr.Type.Structure, shapeTable.Body);
            m_TowerName.text = UIMgr.MakeLvName((int)lv, data.Name);
            m_Time.text = UIMgr.MakeTimeString((int)m_Data.BuildTime);

            SetNeedAncientUI();
        }
    }

    private void SetNeedAncientUI()
    {
        // 대상을 먼저 전부 삭제후 생성
        List<Transform> children = m_MaterialGrid.GetChildList();
        for (int i = 0; i < children.Count; i++)
        {
            m_MaterialGrid.RemoveChild(children[i]);
            // Old slots are taken out of the grid and destroyed at once, so the Reposition below
            // lays out only the slots created in this call.
            GameObject.DestroyImmediate(children[i].gameObject);
        }

        int count = 0;


        // The index both reads the required amount and becomes the item type, so entry 0 is type
        // 0; zero amounts add no slot.
        for (int i = 0; i < 5; i++)
        {
            uint needCount = (uint)m_Data.ReqAncientItem[i];
            if (needCount == 0)
                continue;

            AncientPartsSlot slot = GameObject.Instantiate(m_Slot) as AncientPartsSlot;
            if (slot != null)
            {
                slot.transform.parent = m_MaterialGrid.transform;
                slot.transform.localPosition = Vector3.zero;
                slot.transform.localScale = Vector3.one;
                
                // The count is red when IsHavingEnoughAncientItem returns false for this amount
                // and index, otherwise white.
                slot.Init((AncientItemType)i, needCount, GameMgr.Money.IsHavingEnoughAncientItem(needCount, i) ? GlobalValue.LABEL_WHITE : GlobalValue.LABEL_RED);

                ++count;
            }
        }

        m_MaterialGrid.Reposition();

        // For example, four slots enable scrolling and reset the view to its start, while three
        // disable it.
        if (m_ScrollMinSlotCount < count)
        {
            m_MaterialScrollView.enabled = true;
            m_MaterialScrollView.ResetPosition();
        }
        else
        {
            m_MaterialScrollView.enabled = false;
        }
    }

    public void Callback_ClickedInfo()
    {
        // m_Data is null here if the level lookup failed, and the callback receives it as is.
        if (m_ActionInfo != null)
            m_ActionInfo(m_Data);
    }
    public void Callback_Select()
    {
        if (m_ActionSelect != null)
            m_ActionSelect(m_Data);
    }
}
