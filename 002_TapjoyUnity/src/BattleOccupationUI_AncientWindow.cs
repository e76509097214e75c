/*
 * Difficulty picker window for an event battle. InitData builds one DungeonFrame per assigned
 * Transform from the ancient-battle table. Open stores the event TID and atlas, then resets the
 * selection and help view. Each selection callback re-highlights every frame. Callback_BattleEnter
 * shows a wait indicator and sends the chosen difficulty with the event TID to the server. A value
 * of 0 means nothing is chosen, so entering is blocked until a level button supplies a nonzero
 * difficulty. Open must run before the callbacks, because it performs the lazy InitData that
 * creates the frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleOccupationUI_AncientWindow : MonoBehaviour
{
    /// <summary>
    /// Sentinel for "no selection", checked by Callback_SelectLevel and Callback_BattleEnter.
    /// </summary>
    private const uint m_InvalidDifficulty = 0;
    private const uint m_DifficultyCount = 3;


    public uint m_EventTID { get; private set; } // 이벤트 TID

    [SerializeField] private GameObject m_ThisGO        = null;

    [SerializeField] private GameObject m_ContentsWindow     = null;

    [SerializeField] private BoxCollider m_BattleEnterCollider;

    [SerializeField] private GameObject m_HelpWindow = null;
    [SerializeField] private UIScrollView m_HelpScroll = null;
    [SerializeField] private UILabel m_DescLabel = null;

    [SerializeField] private Transform[] m_DungeonFrameTRs = new Transform[m_DifficultyCount];
    
    private uint m_SelectDifficulty;

    private bool m_bInit = false;

    private DungeonFrame[] m_DungeonFrame = new DungeonFrame[m_DifficultyCount];

    public bool IsActive
    {
        get { return m_ThisGO.activeSelf; }
    }

    public void InitData()
    {

        List<TableBattleAncientData> data = new List<TableBattleAncientData>();
        foreach(KeyValuePair<uint, TableBattleAncientData> val in GameMgr.TableBattleAncient._dicData)
        {
            data.Add(val.Value);
        }


        // Reallocated to the Transform count, replacing the array sized by m_DifficultyCount; for
        // example, 4 Transforms give 4 frames.
        m_DungeonFrame = new DungeonFrame[m_DungeonFrameTRs.Length];
        for (int i = 0; i < m_DungeonFrameTRs.Length; ++i)
        {
            DungeonFrame frame = new DungeonFrame(m_DungeonFrameTRs[i]);
            m_DungeonFrame[i] = frame;

            // Rows are assigned in the dictionary's enumeration order. Frames past the row count
            // keep the button's existing stored value and labels.
            if (i < data.Count)
                m_DungeonFrame[i].SetData(data[i]);
        }

        UIMgr.SetLabelDrag(m_HelpScroll, m_DescLabel);

        m_bInit = true;
    }

    public void Open(params object[] param)
    {
        // Expects exactly the event TID (uint) and a UIAtlas. Any other count returns without
        // changing state, and wrong types throw on the casts.
        if (param.Length != 2)
            return;

        m_EventTID = (uint)param[0];

        UIAtlas uiAtlas = (UIAtlas)param[1];

        // Returns to the contents view so a reopened window never starts on the help page.
        Callback_CloseHelp();

        // Open clears the selection, so RefreshFrame leaves no frame highlighted.
        m_SelectDifficulty = m_InvalidDifficulty;
        if (m_bInit == false)
        {
            InitData();
        }
        for (int i = 0; i < m_DungeonFrame.Length; ++i)
        {
            // Runs on every Open, so each open can swap the atlas used by the frame sprites.
            m_DungeonFrame[i].SetUIAtlas(uiAtlas);
        }
        RefreshFrame();
    }

    private void RefreshFrame()
    {
        for(int i = 0; i < m_DungeonFrame.Length; ++i)
        {
            m_DungeonFrame[i].SetSelect(m_SelectDifficulty);
        }
    }

    public void Callback_SelectLevel(UI_Data data)
    {
        // The clicked button's UI_Data carries the difficulty that SetData copied into it; a value
        // of 0 disables the enter collider.
        m_SelectDifficulty = data.m_UInt32;
        m_BattleEnterCollider.enabled = (m_SelectDifficulty == m_InvalidDifficulty) ? false : true;
        RefreshFrame();
    }

    public void Callback_ClickHelp()
    {
        m_ContentsWindow.SetActive(false);
        m_HelpWindow.SetActive(true);
        m_HelpScroll.ResetPosition();
    }

    public void Callback_CloseHelp()
    {
        m_ContentsWindow.SetActive(true);
        m_HelpWindow.SetActive(false);
    }

    public void Callback_BattleEnter()
    {
        // Guard for a call made while nothing is selected.
        if (m_SelectDifficulty == m_InvalidDifficulty)
            return;

        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        GameMgr.Network.SendBattleAncientDifficulty((byte)AncientReqIdType.StartBattle, m_EventTID, (byte)m_SelectDifficulty);
    }
}

/// <summary>
/// Wraps one level button found by child paths under its root Transform. The constructor throws if
/// any named child or component is missing.
/// </summary>
public class DungeonFrame
{
    private Transform m_ThisTR;

    private UILabel m_LvLabel;
    private UILabel m_NameLabel;
    private UISprite m_Icon;

    private UISprite m_SelectSprite;

    public UI_Data m_data { get; private set; }

    public DungeonFrame(Transform root)
    {
        m_ThisTR = root;
        m_data = m_ThisTR.Find("DungeonBtn").GetComponent<UI_Data>();
        m_SelectSprite = m_data.transform.Find("SelectSprite").GetComponent<UISprite>();
        m_NameLabel = m_data.transform.Find("NameLabel").GetComponent<UILabel>();
        m_Icon = m_data.transform.Find("Icon").GetComponent<UISprite>();
        m_LvLabel = m_data.transform.Find("LvBackGround/LvLabel").GetComponent<UILabel>();
        m_SelectSprite.gameObject.SetActive(false);
    }

    public void SetData(TableBattleAncientData data)
    {
        // The difficulty goes into the button's UI_Data so the selection callback and SetSelect
        // can both compare against it.
        m_data.m_UInt32 = data.Difficulty;
        m_LvLabel.text = UIMgr.MakeCommaNum(data.RecommendPCLv);
        m_NameLabel.text = UIMgr.GetString(data.Name);
    }

    /// <summary>
    /// 가 버튼은 다른 uiatlas 사용하고 있을경우 강제로 할당해주는 코드
    /// </summary>
    public void SetUIAtlas(UIAtlas atlas)
    {
        m_Icon.atlas = atlas;
        m_SelectSprite.atlas = atlas;
        m_data.GetComponent<UISprite>().atlas = atlas;
    }

    public void SetSelect(uint selectID)
    {
        // Shows the highlight only on the frame whose stored difficulty equals the selection.
        m_SelectSprite.gameObject.SetActive(selectID == m_data.m_UInt32);
    }

}
