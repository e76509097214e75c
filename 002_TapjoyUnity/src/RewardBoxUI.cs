/*
 * Shows the reward popup for a finished battle and passes the player's choice to the server. Open
 * hides the guild war, guild raid and PvP frames, then fills only the one that matches the battle
 * type. Guild data comes from GameMgr.Guild; PvP data comes from m_PvPRewardInfo, which the caller
 * sets before Open. The nested RewardFrame lays out one guild raid reward row. m_LabelColor
 * carries over between refreshes until Close resets it, and each callback sets the battle's
 * Collectible flag before closing.
 */
using UnityEngine;

public class RewardBoxUI : WrapUIBase
{
    /// <summary>
    /// One pooled row of the guild raid list: a base raid reward with its icon, plus optional MVP
    /// and contribution bonuses stacked below it.
    /// </summary>
    public class RewardFrame : GridFrameBase
    {
        private Transform m_MVPReward;
        private Transform m_ContributionReward;

        private UISprite m_ResourceMark;
        private UILabel m_RaidRewardLabel;
        private UILabel m_MVPRewardLabel;
        private UILabel m_ContributionRewardLabel;

        /// <summary>
        /// The cloned root must contain these named children; if one is missing, Find returns null
        /// and the constructor throws.
        /// </summary>
        public RewardFrame(GameObject root, Transform parent)
            : base(root, parent)
        {
            m_ResourceMark = root.transform.Find("ResourceMark").GetComponent<UISprite>();
            m_RaidRewardLabel = root.transform.Find("RaidRewardLabel").GetComponent<UILabel>();

            m_MVPReward = root.transform.Find("MVPReward");
            m_MVPRewardLabel = m_MVPReward.Find("MVPRewardLabel").GetComponent<UILabel>();

            m_ContributionReward = root.transform.Find("ContributionReward");
            m_ContributionRewardLabel = m_ContributionReward.Find("ContributionRewardLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Each amount is passed by ref through GetAffectPcBuffValue, which may change it before it
        /// is shown. Only the raid label also takes its colour from that call's result.
        /// </summary>
        public void Init(int index, GuildRaidRewardResource guildRaidRewardResource)
        {
            // The row index is stored only when the clone has a UI_Data component.
            UI_Data ui_data = m_tr.gameObject.GetComponent<UI_Data>();
            if (null != ui_data)
                ui_data.m_Int32 = index;

            GameMgr.Icon.SetIcon(m_ResourceMark, (ResourceType)guildRaidRewardResource._Type, (int)guildRaidRewardResource._Kind);

            // This variable is reused for the MVP and contribution amounts below.
            ulong value = guildRaidRewardResource._Value;

            PcBuffMgr.SetLabelColor(ref m_RaidRewardLabel, GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.DOUBLE_GUILD_RAID_REWARD, (byte)3, (byte)0, ref value));
            m_RaidRewardLabel.text = UIMgr.MakeCommaNum(value);

            // The bonus boxes are chained: each visible one is aligned under anchorTransform, and
            // anchorTransform then moves to it.
            Transform anchorTransform = m_RaidRewardLabel.gameObject.transform;

            UtilGameObject.SetActive(m_MVPReward.gameObject, 0 != guildRaidRewardResource._MVPValue);

            // Example: with both bonuses non-zero, MVP sits 12 units below the raid label and
            // contribution sits 5 below MVP. With no MVP bonus, contribution sits 12 below the
            // raid label.
            Vector3 localPosition = new Vector3(0, -12, 0);
            if (m_MVPReward.gameObject.activeSelf)
            {
                value = guildRaidRewardResource._MVPValue;
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.DOUBLE_GUILD_RAID_REWARD, (byte)3, (byte)0, ref value);

                m_MVPRewardLabel.text = string.Format("+{0}", UIMgr.MakeCommaNum(value));

                // Puts the top middle of the MVP box at the bottom middle of the current anchor,
                // shifted by localPosition.
                NGUIUtil.MoveWidgetByAlign(anchorTransform, (int)e_Position.Middle | (int)e_Position.Bottom,
                                                            m_MVPReward.transform, (int)e_Position.Middle | (int)e_Position.Top, localPosition);

                anchorTransform = m_MVPReward.transform;
                localPosition.y = -5;
            }

            // A zero contribution value hides the box, and no layout is applied to it.
            UtilGameObject.SetActive(m_ContributionReward.gameObject, 0 != guildRaidRewardResource._ContributionValue);
            if (m_ContributionReward.gameObject.activeSelf)
            {
                value = guildRaidRewardResource._ContributionValue;
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.DOUBLE_GUILD_RAID_REWARD, (byte)3, (byte)0, ref value);

                m_ContributionRewardLabel.text = string.Format("+{0}", UIMgr.MakeCommaNum(value));

                NGUIUtil.MoveWidgetByAlign(anchorTransform, (int)e_Position.Middle | (int)e_Position.Bottom,
                                                            m_ContributionReward.transform, (int)e_Position.Middle | (int)e_Position.Top, localPosition);
            }
        }
    }

    private UILabel m_TitleLabel;

    private Transform m_GuildWarFrame;
    private GameObject m_GuildWarRewardFrame;
    private UIGrid m_Grid;

    private Transform m_GuildRaidFrame;
    private UILabel m_MyContributionLabel;
    private Transform m_SuccessFrame;
    private UILabel m_MVPNameLabel;
    private UILabel m_MVPLabel;
    private GridPool<RewardFrame> m_GridPoolRewardFrame;

    private Transform m_PvPFrame;
    private GridPool<GridFrameResource> m_PvPGridPool;
    private UILabel m_PvPDesc;

    /// <summary>
    /// Must be assigned before Open is called for a PvP battle type, or RefreshPvP closes the
    /// window.
    /// </summary>
    public RewardInfo m_PvPRewardInfo;

    private BattleType m_BattleType;
    /// <summary>
    /// Reward number colour. It is set by a buff check, kept across refreshes and reset to white in
    /// Close.
    /// </summary>
    private Color m_LabelColor = GlobalValue.LABEL_WHITE;

    private void Awake()
    {
        // The prefab must contain every path looked up below. A missing one makes Find return null
        // and Awake throw.
        Init("UIRewardBox", false);

        Transform screenMain = m_Transform.Find("ScreenArea");
        m_TitleLabel = screenMain.Find("Title/TitleLabel").GetComponent<UILabel>();

        Transform frame = screenMain.Find("Frame");
        m_GuildWarFrame = frame.Find("GuildWarFrame");
        m_Grid = m_GuildWarFrame.Find("Grid").GetComponent<UIGrid>();
        m_GuildWarRewardFrame = m_GuildWarFrame.Find("Reward").gameObject;
        // The hidden template is cloned once for each guild war reward entry.
        m_GuildWarRewardFrame.SetActive(false);

        m_GuildRaidFrame = frame.Find("GuildRaidFrame");
        m_MyContributionLabel = m_GuildRaidFrame.Find("MyContributionLabel").GetComponent<UILabel>();
        m_SuccessFrame = m_GuildRaidFrame.Find("SuccessFrame");
        m_MVPNameLabel = m_SuccessFrame.Find("MVPNameLabel").GetComponent<UILabel>();
        m_MVPLabel = m_SuccessFrame.Find("MVPLabel").GetComponent<UILabel>();

        Transform listArea = m_GuildRaidFrame.Find("ListArea");
        m_GridPoolRewardFrame = GridPool<RewardFrame>.CreateInstance(listArea, "Pool", "CloneRewardFrame", "Grid", string.Empty);

        m_PvPFrame = frame.Find("PvPFrame");
        m_PvPDesc = m_PvPFrame.Find("Desc").GetComponent<UILabel>();
        m_PvPGridPool = GridPool<GridFrameResource>.CreateInstance(m_PvPFrame.Find("Reward"), "Pool", "RewardFrame", "Grid", string.Empty);
    }

    /// <summary>
    /// Battle types not listed in the switch leave all three frames hidden and the title unchanged.
    /// </summary>
    public void Open(BattleType battleType)
    {
        GameMgr.UI.Open(m_Name);

        m_BattleType = battleType;

        UtilGameObject.SetActive(m_GuildWarFrame.gameObject, false);
        UtilGameObject.SetActive(m_GuildRaidFrame.gameObject, false);
        UtilGameObject.SetActive(m_PvPFrame.gameObject, false);

        switch (m_BattleType)
        {
            case BattleType.GUILD_WAR: RefreshGuildWar(); break;
            case BattleType.GUILD_RAID: RefreshGuildRaid(); break;
            case BattleType.SERVER_LEAGUE:
            case BattleType.OCCPATYOIN: RefreshPvP(); break;
        }
    }

    public override bool Close()
    {
        m_LabelColor = GlobalValue.LABEL_WHITE;
        return base.Close();
    }

    private void RefreshGuildWar()
    {
        UtilGameObject.SetActive(m_GuildWarFrame.gameObject, true);

        m_TitleLabel.text = UIMgr.GetString("&(UI_GUILDWAR_REWARD_TITLE)");

        // DestroyImmediate removes the old entries right away, so the Reposition at the end of
        // this call does not count them.
        if (0 != m_Grid.transform.childCount)
        {
            var childList = m_Grid.GetChildList();
            for (int i = 0; i < childList.Count; i++)
            {
                UnityEngine.Object.DestroyImmediate(childList[i].gameObject);
            }
            childList.Clear();
        }

        // The buff check picks the highlight colour for the money entries only.
        bool isBuff = GameMgr.PcOwn.m_PcBuffMgr.IsPcBuff(PcBuffType.DOUBLE_GUILD_WAR_REWARD, 2, 0);
        m_LabelColor = isBuff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;

        // Three money slots, each shown only when non-zero. Slot i uses icon kind Gold + i, so
        // slot 2 gets the enum value two steps after Gold.
        for (int i = 0; i < 3; ++i)
        {
            if (GameMgr.Guild.m_GuildWarRewardMoney[i] > (ulong)0)
            {
                GameObject newCloneObj = UnityEngine.Object.Instantiate(m_GuildWarRewardFrame) as GameObject;

                // 보상 개수
                UILabel numLabel = newCloneObj.transform.Find("Num").GetComponent<UILabel>();
                numLabel.color = m_LabelColor;
                ulong value = GameMgr.Guild.m_GuildWarRewardMoney[i];
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.DOUBLE_GUILD_WAR_REWARD, 2, 0, ref value);
                numLabel.text = UIMgr.MakeCommaNum(value);

                // 보상 아이콘 변경
                UISprite icon = newCloneObj.transform.Find("Icon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(icon, (IconResourceKind)((int)IconResourceKind.Gold + i));

                m_Grid.AddChild(newCloneObj.transform);
                newCloneObj.transform.localScale = Vector3.one;
                newCloneObj.SetActive(true);
            }
        }
        
        // The cash entry is added after the money entries. It is always white and its amount goes
        // through no buff adjustment.
        if (GameMgr.Guild.m_uGuildWarRewardCash > 0u)
        {
            GameObject newCloneObj = UnityEngine.Object.Instantiate(m_GuildWarRewardFrame) as GameObject;

            // 보상 개수
            UILabel numLabel = newCloneObj.transform.Find("Num").GetComponent<UILabel>();

            ulong value = GameMgr.Guild.m_uGuildWarRewardCash;
            numLabel.text = UIMgr.MakeCommaNum(value);
            numLabel.color = GlobalValue.LABEL_WHITE;

            // 보상 아이콘 변경
            UISprite icon = newCloneObj.transform.Find("Icon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(icon, IconResourceKind.GemPC);

            newCloneObj.SetActive(true);

            m_Grid.AddChild(newCloneObj.transform);
            newCloneObj.transform.localScale = Vector3.one;
            newCloneObj.SetActive(true);
        }

        // Lays out all the children added above in one pass.
        m_Grid.Reposition();
    }

    private void RefreshGuildRaid()
    {
        UtilGameObject.SetActive(m_GuildRaidFrame.gameObject, true);

        m_TitleLabel.text = UIMgr.GetString("&(UI_GUILDRAID_REWARD_TITLE)");

        // A zero MVP point is treated as a failed raid, which hides the MVP name and points.
        bool isSuccess = GameMgr.Guild.m_GuildRaidRewardInfo._MVPPoint != 0;
        UtilGameObject.SetActive(m_SuccessFrame.gameObject, isSuccess);

        m_MyContributionLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRewardInfo._MyPoint);
        if (isSuccess)
        {
            m_MVPNameLabel.text = GameMgr.Guild.m_GuildRaidRewardInfo._MVPName;
            m_MVPLabel.text = UIMgr.MakeCommaNum(GameMgr.Guild.m_GuildRaidRewardInfo._MVPPoint);
        }

        // Returns the previous rows to the pool before rebuilding the list.
        m_GridPoolRewardFrame.ClearGrid(true);

        // One row per resource type up to MAX, including zero amounts. _Resources must hold at
        // least MAX entries.
        for (int guildRaidRewardResourceIndex = 0; guildRaidRewardResourceIndex < (int)eGuildRaidRewarResourceType.MAX; ++guildRaidRewardResourceIndex)
        {
            RewardFrame newRewardFrame = m_GridPoolRewardFrame.GetFrameInstance();
            newRewardFrame.Init(guildRaidRewardResourceIndex, GameMgr.Guild.m_GuildRaidRewardInfo._Resources[guildRaidRewardResourceIndex]);
            m_GridPoolRewardFrame.AddToGrid(newRewardFrame);
        }

        m_GridPoolRewardFrame.RefreshGrid();
    }

    private void RefreshPvP()
    {
        UtilGameObject.SetActive(m_PvPFrame.gameObject, true);

        m_TitleLabel.text = UIMgr.GetString((m_BattleType == BattleType.SERVER_LEAGUE) ? "&(UI_REWARD_LEAGUE_TITLE)" : "&(UI_REWARD_OCCUPATION_TITLE)");
        m_PvPDesc.text = UIMgr.GetString((m_BattleType == BattleType.SERVER_LEAGUE) ? "&(UI_REWARD_LEAGUE_CAUTION)" : "&(UI_REWARD_OCCUPATION_CAUTION)");
        m_PvPGridPool.ClearGrid(true);

        // The title, description and cleared grid are set before this check, so a missing reward
        // still resets the frame before closing.
        if (m_PvPRewardInfo == null)
        {
            Close();
            return;
        }

        // Only occupation re-evaluates the buff colour. League uses the current m_LabelColor,
        // which is white after a Close.
        if (m_BattleType == BattleType.OCCPATYOIN)
        {
            bool isBuff = GameMgr.PcOwn.m_PcBuffMgr.IsPcBuff(PcBuffType.DOUBLE_OCCUPATION_REWARD, 1, 0);
            m_LabelColor = isBuff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
        }

        // Zero amounts are skipped, so the grid holds only rewards that exist. The array position
        // is passed on as the frame index.
        for (int i = 0; i < m_PvPRewardInfo._Money.Length; i++)
        {
            if (0 == m_PvPRewardInfo._Money[i])
                continue;

            GridFrameResource clone = m_PvPGridPool.GetFrameInstance();
            int value = (int)m_PvPRewardInfo._Money[i];

            clone.Init(IconResourceKind.Gold, m_PvPRewardInfo._Money[i], m_LabelColor, i);
            m_PvPGridPool.AddToGrid(clone);
        }

        for (int i = 0; i < m_PvPRewardInfo._Rune.Length; i++)
        {
            if (0 == m_PvPRewardInfo._Rune[i])
                continue;

            GridFrameResource clone = m_PvPGridPool.GetFrameInstance();
            clone.Init(IconResourceKind.RuneFire, m_PvPRewardInfo._Rune[i], m_LabelColor, i);
            m_PvPGridPool.AddToGrid(clone);
        }

        // Cash is shown in white whatever the buff state.
        if (0 < m_PvPRewardInfo._Cash)
        {
            GridFrameResource clone = m_PvPGridPool.GetFrameInstance();
            clone.Init(IconResourceKind.GemPC, m_PvPRewardInfo._Cash, GlobalValue.LABEL_WHITE, 0);
            m_PvPGridPool.AddToGrid(clone);
        }
    }

    /// <summary>
    /// Confirms the guild war reward: it is marked as no longer collectible, a receive request is
    /// sent, and the window closes.
    /// </summary>
    public void Callback_OK()
    {
        GameMgr.PcOwn.m_BattleReward[(int)m_BattleType].Collectible = false;

        GameMgr.Network.SendGuildWarRewardReceive(2);
        Close();
    }

    /// <summary>
    /// Closing without accepting leaves the reward marked collectible.
    /// </summary>
    public void Callback_Close()
    {
        GameMgr.PcOwn.m_BattleReward[(int)m_BattleType].Collectible = true;
        Close();
    }

    /// <summary>
    /// The row index is narrowed to a byte for the raid reward request.
    /// </summary>
    public void Callback_ClickGuildRaidSelectBtn(int index)
    {
        GameMgr.PcOwn.m_BattleReward[(int)m_BattleType].Collectible = false;

        GameMgr.Network.SendGuildRaidRewardReceive(ServerType.GUILD, (byte)index);
        Close();
    }

    /// <summary>
    /// Sends the collect request that matches the PvP battle type. Any other type only clears the
    /// flag and closes.
    /// </summary>
    public void Callback_ClickPvP_OK()
    {
        GameMgr.PcOwn.m_BattleReward[(int)m_BattleType].Collectible = false;

        if (m_BattleType == BattleType.SERVER_LEAGUE)
        {
            GameMgr.Network.SendPcRankReward(2);
        }
        else if (m_BattleType == BattleType.OCCPATYOIN)
        {
            GameMgr.Network.SendBattleOccupationCollect(2);
        }

        Close();
    }
}
