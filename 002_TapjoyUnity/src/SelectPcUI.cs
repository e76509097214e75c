/*
 * Character-select popup with three slots. Awake binds Slot1 to Slot3, gives each slot's UI_Data
 * its zero-based index and caches its highlight image and label. Callback_SelectSlot then shows
 * the highlight only on the chosen slot.
 */
using UnityEngine;

public class SelectPcUI : WrapUIBase
{
    #region [MEMBER]

    const int PC_SLOT_MAX = 3;

    GameObject m_kSelectPc;
    GameObject[] m_arrSlot = new GameObject[(int)PC_SLOT_MAX];
    GameObject[] m_arrSelectImg = new GameObject[(int)PC_SLOT_MAX];

    UILabel[] m_arrNameLabel = new UILabel[(int)PC_SLOT_MAX];

    #endregion

    #region [EVENT]

    /// <summary>
    /// 닫기.
    /// </summary>
    public void Callback_Close()
    {
		Close ();
    }

    public void Callback_SelectLayout(ulong nIndex)
    {
    }

    #endregion


    #region [FUNCTION]

    #region Awake

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        m_kSelectPc = m_Transform.Find("SelectPc").gameObject;

        for (int i = 0; i < (int)PC_SLOT_MAX; ++i)
        {
            m_arrSlot[i] = m_kSelectPc.transform.Find(string.Format("Slot{0}",i+1)).gameObject;
            // The zero-based index stored here is read back through Callback_SelectSlot's uIndex
            // parameter.
            m_arrSlot[i].GetComponent<UI_Data>().m_UInt64 = (ulong)i;

            m_arrSelectImg[i] = m_arrSlot[i].transform.Find("SelectPc").gameObject;
            m_arrNameLabel[i] = m_arrSlot[i].GetComponent<UILabel>();
        }
    }

    #endregion

    private void	ShowMenu()
    {
    }

    /// <summary>
    /// 캐릭터 선택 Mouse Down.
    /// </summary>
    /// <param name="uIndex"> 선택된 슬롯 인덱스 </param>
    public void Callback_SelectSlot(ulong uIndex)
    {
        for (int i = 0; i < PC_SLOT_MAX; ++i)
        {
            // Only the matching slot's highlight stays active. An index of 3 or more hides all
            // three highlights.
            m_arrSelectImg[i].SetActive((int)uIndex == i);
        }

    }
    #endregion
}
