/*
 * Shows one tower type as an icon and localized name, and when clicked passes its table row to the
 * selection callback given to Init.
 */
using System;
using UnityEngine;

public class AncientTowerKindSlot : UIDragScrollView 
{
    [SerializeField] private Transform          m_TR;
    [SerializeField] private UILabel            m_TowerName;
    [SerializeField] private UISprite           m_TowerIcon;

    private System.Action<TableObjectData>      m_ActionSelect = null;
    private TableObjectData                     m_Table = null;

    public void Init(TableObjectData data, System.Action<TableObjectData> actionSelect)
    {
        // A null argument returns before the slot is activated, so it keeps its earlier contents
        // and visibility.
        if(null == data || null == actionSelect)
            return;

        this.SetActive(true);

        m_Table = data;
        m_ActionSelect = actionSelect;

        GameMgr.Icon.SetIcon(m_TowerIcon, IconMgr.Type.Structure, m_Table.Icon);
        m_TowerName.text = UIMgr.GetString(m_Table.Name);
    }

    public void SetActive(bool bActive)
    {
        m_TR.gameObject.SetActive(bActive);
    }

    public void Callback_Select()
    {
        // Before a successful Init the callback is unset and a click does nothing.
        if (m_ActionSelect != null)
        {
            m_ActionSelect(m_Table);
        }
    }
}
