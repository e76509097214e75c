/*
 * Drives the battle-history window: two tabs choose attack or defence history, a popup list
 * filters by battle type, and a pooled grid shows one HistoryFrame per BattleHistoryInfo. Open
 * selects the attack tab. A tab change rebuilds the filter options, then either sends a list
 * request (when GameMgr.PcOwn's refresh flag for that side is not set) or draws from the cached
 * per-type dictionaries. A combo change redraws the current side with the chosen type as the
 * filter, where BattleType.MAX means all types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleHistoryUI : WrapUIBase
{
    UIPopupList         m_PopupList;
    GridPool<HistoryFrame> m_GridPool;
    /// <summary>
    /// Both arrays are indexed by ContentType and sized for its two real values, Atk and Def.
    /// </summary>
    GameObject[]        m_TabControls = new GameObject[2];
    GameObject[]        m_SelectImg = new GameObject[2];

    public enum ContentType
    {
        Atk,
        Def,
        Max,
    }

    /// <summary>
    /// Max means no page is chosen yet and MAX means no type filter; Callback_TabChange and
    /// RefreshHistoryList overwrite these values.
    /// </summary>
    BattleHistoryUI.ContentType m_SelectedPage = BattleHistoryUI.ContentType.Max;
    BattleType m_SelectedBattleType = BattleType.MAX;

    void Awake()
    {
        Init("UIBattleHistory");
        Transform tr = m_Transform.Find("ScreenArea/Frame/Menu");
        Transform frameTr = m_Transform.Find("ScreenArea/Frame/Contents");
        m_PopupList = tr.Find("SearchMode").GetComponent<UIPopupList>();

        for (int i = 0; i < (int)ContentType.Max; i++)
        {
            // Tabs are looked up by enum name, so Menu must have children named TabAtk and TabDef,
            // each with a SelectImg child.
            m_TabControls[i] = tr.Find(string.Format("Tab{0}", ((ContentType)i).ToString())).gameObject;
            m_SelectImg[i] = m_TabControls[i].transform.Find("SelectImg").gameObject;
        }

        m_GridPool = GridPool<HistoryFrame>.CreateInstance(frameTr, "History/Pool", "History/HistoryFrame", "History/Scroll View/Grid", "History/Scroll View");
    } // Awake()       

    public class HistoryFrame : GridFrameBase
    {
        UILabel m_ModeNameLabel;
        UILabel m_BattleLogLabel;
        UILabel m_LogTimeLabel;
        GameObject[] m_BattleTypeIcon = new GameObject[(int)BattleType.MAX];

        public HistoryFrame(GameObject root, Transform parent)
            : base(root, parent)
        {
            m_Data = m_tr.GetComponent<UI_Data>();
            m_ModeNameLabel = m_tr.Find("ModeName").GetComponent<UILabel>();
            m_BattleLogLabel = m_tr.Find("BattleLog").GetComponent<UILabel>();
            m_LogTimeLabel = m_tr.Find("LogTime").GetComponent<UILabel>();

            Transform childTr;
            for (int i = 0; i < (int)BattleType.MAX; i++)
            {
                // Icons are found by enum name under BattleIcon, e.g. BattleIcon/ARENA; a type
                // with no such child is logged and its slot stays null.
                childTr = m_tr.Find(string.Format("BattleIcon/{0}", (BattleType)(byte)i));
                if (null == childTr)
                {
                    Debug.LogFormat("Not defined BattleType : {0}", (BattleType)(byte)i);
                    continue;
                }

                m_BattleTypeIcon[i] = childTr.gameObject;
            }
        }

        public void Init(BattleHistoryInfo info, BattleHistoryUI.ContentType contentType)
        {
            for (int i = 0; i < (int)BattleType.MAX; i++)
            {
                UtilGameObject.SetActive(m_BattleTypeIcon[i], i == info._Type);
            }

            m_Data.m_UInt64 = info._InfoKey;
            // The title key uses the numeric type, e.g. type 3 gives &(UI_BATTLE_TITLE_TYPE3);
            // InsertPopupList builds combo labels with the same format, so they match the row
            // titles.
            m_ModeNameLabel.text = UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", info._Type));
            m_BattleLogLabel.text = SetLogMessage(info, contentType);
            m_LogTimeLabel.text = UIMgr.SetLogTime(TimeUtil.FileTimeToLong(info._StartTime));
        } // Init()

        string SetLogMessage(BattleHistoryInfo info, BattleHistoryUI.ContentType contentType)
        {
            BattleResultType result = (BattleResultType)info._Result;
            BattleType battleType = (BattleType)info._Type;

            // Defence rows mirror the stored result: Victory becomes Defeat, and anything else
            // becomes Victory.
            if (contentType == BattleHistoryUI.ContentType.Def)
                result = result == BattleResultType.Victory ? BattleResultType.Defeat : BattleResultType.Victory;

            string msg = battleType == BattleType.USER
                ? string.Format("MSG_BATTLEHISTORY_{0}_{1}_{2}", battleType.ToString().ToUpper()
                , contentType.ToString().ToUpper(), result.ToString().ToUpper())
                : string.Format("MSG_BATTLEHISTORY_{0}_{1}", battleType.ToString().ToUpper()
                , result.ToString().ToUpper());

            string name = info._Nm;
            // Rank-1 invasion rows take their name from the invasion table entry keyed by _No. If
            // no entry exists, _Nm is kept even when empty, because the fallback below is reached
            // only by other rows.
            if (battleType == BattleType.INVASION && info._Rank == 1)
            {
                TableBattleOccupationInvasionData tableInvadeData = GameMgr.TableBattleOccupationInvasion.Get((uint)info._No);
                if (tableInvadeData != null)
                {
                    name = UIMgr.GetString(tableInvadeData.Name);
                }
            }
            else if (string.IsNullOrEmpty(name))
            {
                name = GameMgr.ProcGame.GetBattleTargetName(battleType, (uint)info._No);
            }

            // DUNGEONPVP rows and level-0 rows skip the level prefix.
            if (battleType == BattleType.DUNGEONPVP || info._Lv == 0)
            {
                return UIMgr.GetString(msg, name);
            }

            return UIMgr.GetString(msg, UIMgr.MakeLvName(info._Lv, name));
        }
    } // HistoryFrame

    public override bool Open(params object[] param)
    {
        if (false == base.Open(param)) return false;

        // Opening always starts on the attack tab and runs the full tab-change path: combo
        // rebuild, then a cache or server refresh.
        Callback_TabChange(m_TabControls[(int)ContentType.Atk]);
        return true;
    }

    public void RefreshHistory(ContentType contentType)
    {
        // A set refresh flag means the cached list for that side is used. When the flag is not
        // set, a request is sent and nothing is redrawn here.
        bool needUpdate = contentType == BattleHistoryUI.ContentType.Atk ? !GameMgr.PcOwn.m_bRefreshHistoryAtk : !GameMgr.PcOwn.m_bRefreshHistoryDef;
        if (true == needUpdate)
        {
            SendBattleHistoryListPacket(contentType);
        }
        else
        {
            RefreshHistoryList(contentType);
            RefreshSelectImg((int)contentType);
            SetToDefaultComboItem(contentType);
        }
    }

    void SendBattleHistoryListPacket(ContentType type)
    {
        GameMgr.UI.OpenWaitIndicator();
        // The boolean asks for attack history when true and defence history when false; the wait
        // indicator opens before the request is sent.
        GameMgr.Network.SendBattleHistoryList(2, type == BattleHistoryUI.ContentType.Atk);
    } // SendBattleHistoryListPacket()

    void RefreshSelectImg(int index)
    {
        for (int i = 0; i < (int)ContentType.Max; i++)
        {
            UtilGameObject.SetActive(m_SelectImg[i], index == i);
        }
    } // RefreshSelectImg()
    #region FilterMenu
    /// <summary>
    /// Attack gets an all-types entry carrying BattleType.MAX plus six fixed types; defence gets
    /// only USER. The default entry is then set with notify false, unlike the call from
    /// RefreshHistory.
    /// </summary>
    void RefreshComboOption(ContentType type)
    {
        m_PopupList.Clear();
        if(type == ContentType.Atk)
        {
            // 처음은 전체 표시
            InsertPopupList(BattleType.MAX);
            BattleType[] types = { BattleType.USER
                , BattleType.INVASION
                , BattleType.GUILD_RANKING
                , BattleType.ARENA
                , BattleType.EMPIRE
                , BattleType.MYROOM_PVP};
            for (int i = 0; i < types.Length; i++)
            {
                InsertPopupList(types[i]);
            }
        }
        else
        {
            // 수비의 경우 현재 의미 없음, 2016-10-19(2.18)
            InsertPopupList(BattleType.USER);
        }
        SetToDefaultComboItem(type, false);
    } // RefreshComboOption()

    void SetToDefaultComboItem(ContentType type, bool notify = true)
    {
        // 기본 전체 표시
        if (type == ContentType.Atk) m_PopupList.Set(UIMgr.GetString("MSG_BATTLEHISTORY_COMBO_DEFAULT"), notify);
        else m_PopupList.Set(UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", (int)BattleType.USER)), notify);
    } // SetToDefaultComboItem()

    void InsertPopupList(BattleType type)
    {
        // The MAX entry shows the default combo text. Each item carries its BattleType as data,
        // which Callback_ComboChange casts back.
        string displayStr = type == BattleType.MAX ? UIMgr.GetString("MSG_BATTLEHISTORY_COMBO_DEFAULT") : UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", (int)type));
        m_PopupList.AddItem(displayStr, type);
    } // InsertPopupList()
    #endregion

    void RefreshHistoryList(ContentType contentType, BattleType battleType = BattleType.MAX)
    {
        // Each side's history is cached as lists grouped by BattleType. The chosen filter is
        // recorded before the grid is cleared and rebuilt.
        Dictionary<BattleType, List<BattleHistoryInfo>> historyList = contentType == ContentType.Atk ? GameMgr.PcOwn.m_BattleHistoryInfoAtk : GameMgr.PcOwn.m_BattleHistoryInfoDef;
        m_SelectedBattleType = battleType;
        m_GridPool.ClearGrid();
        foreach (KeyValuePair<BattleType, List<BattleHistoryInfo>> history in historyList)
        {
            // With MAX every group is shown; otherwise only the group whose key equals battleType
            // is shown, e.g. ARENA skips all other keys.
            if (!battleType.Equals(BattleType.MAX))
                if (!battleType.Equals(history.Key)) continue;

            List<BattleHistoryInfo> infoList = history.Value;
            for (int i = 0; i < infoList.Count; i++)
            {
                // Frames come from the pool and are added one by one; RefreshGrid runs once, after
                // all groups are added.
                HistoryFrame frame = m_GridPool.GetFrameInstance();
                frame.Init(infoList[i], contentType);
                m_GridPool.AddToGrid(frame);
            }
        }
        m_GridPool.RefreshGrid();
    }

    public void Callback_Close()
    {
        Close();
    }

    public void Callback_TabChange(GameObject tab)
    {
        for (int i = 0; i < (int)ContentType.Max; i++) {
            // Tabs are matched by GameObject name; if none matches, m_SelectedPage keeps its
            // previous value.
            if (!m_TabControls[i].name.Equals(tab.name)) continue;

            m_SelectedPage = (ContentType)i;
            break;
        }
        RefreshComboOption(m_SelectedPage);
        RefreshHistory(m_SelectedPage);
    } // Callback_TabChange

    public void Callback_ComboChange(object selectedItem)
    {
        // A null selection is ignored; otherwise the item data is the BattleType stored by
        // InsertPopupList.
        if (selectedItem == null) return;

        BattleType type = (BattleType)selectedItem;
        RefreshHistoryList(m_SelectedPage, type);
    } // Callback_ComboChange()

    public void Callback_BattleInquiry(ulong battleKey)
    {
        GameMgr.UI.OpenWaitIndicator();
        // Requests one battle by its key, together with the player's own number from GetMyNo,
        // behind the wait indicator.
        GameMgr.Network.SendBattleHistory(2, GameMgr.PcOwn.GetMyNo(), battleKey);
    }
} // BattleHistoryUI
