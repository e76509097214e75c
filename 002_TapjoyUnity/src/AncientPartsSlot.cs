/*
 * Shows one ancient item requirement as an icon and a comma-formatted count in a caller-chosen
 * color, and shows or hides the slot through the serialized transform's game object.
 */
using UnityEngine;

public class AncientPartsSlot : UIDragScrollView
{
    [SerializeField] private Transform      m_TR;
    [SerializeField] private UISprite       m_Icon;
    [SerializeField] private UILabel        m_Count;    

    public void Init(AncientItemType type, uint count)
    {
        this.Init(type, count, GlobalValue.LABEL_WHITE);
    }
    public void Init(AncientItemType type, uint count, Color labelColor)
    {
        this.SetActive(true);

        // The icon kind is the item type offset by 16, so type 2 maps to kind 18.
        IconResourceKind kind = (IconResourceKind)(16 + (int)type);
        GameMgr.Icon.SetIcon(m_Icon, kind);

        m_Count.text = UIMgr.MakeCommaNum(count);
        m_Count.color = labelColor;
    }

    public void SetActive(bool bActive)
    {
        m_TR.gameObject.SetActive(bActive);
    }
}
