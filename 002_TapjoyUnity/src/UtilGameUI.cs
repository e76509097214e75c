/*
 * Static helpers for game UI code: hierarchy path strings, reward checks and conversion, a fixed
 * message box, render queue changes, aspect-dependent view placement, and client-side battle
 * permission checks. TableRewardDataToRewardInfo fills the Money, Rune and AncientItem slots in
 * the order that IsEmptyReward scans them. CheckAttackable reports refusals through ShowNotice.
 * AddBattleStartEndEvent replaces the battle start and end delegates on GameMgr.ProcGame with
 * handlers from whichever supported UIs are open.
 */
using System.Collections.Generic;
using UnityEngine;

public class UtilGameUI
{
    public static System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();

    public UtilGameUI()
    {
    }

    /// <summary>
    /// Recurses to the root first, so ancestors come before the object itself. With msg empty, a
    /// child "B" under root "A" gives "A" at the root, then "A/B".
    /// </summary>
    public static string PrintHirarachyPath(string msg, GameObject gameObject)
    {
        if (gameObject.transform.parent != null)
        {
            msg += PrintHirarachyPath(msg, gameObject.transform.parent.gameObject);
        }

        if (msg.Length == 0)
        {
            msg = gameObject.name;
        }
        else
        {
            msg += string.Format("/{0}", gameObject.name);
        }
        return msg;
    }

    /// <summary>
    /// Returns true only when every scalar amount is zero and all 3 Money, 5 Rune and 5 AncientItem
    /// slots are zero. _HeroPieceTID is not checked, so a hero-piece ID with a zero count still
    /// counts as empty.
    /// </summary>
    public static bool IsEmptyReward(RewardInfo rewardInfo)
    {
        if (rewardInfo._BattleStone != 0u || rewardInfo._Cash != 0u || rewardInfo._Exp != 0
            || rewardInfo._Medal != 0 || rewardInfo._HeroPieceCnt != 0u)
        {
            return false;
        }

        for (uint moneyIndex = 0u; moneyIndex < 3u; moneyIndex++)
        {
            if (rewardInfo._Money[moneyIndex] != 0ul)
                return false;
        }

        for (uint runeIndex = 0u; runeIndex < 5u; runeIndex++)
        {
            if (rewardInfo._Rune[runeIndex] != 0u)
                return false;
        }

        for (uint ancientIndex = 0u; ancientIndex < 5u; ancientIndex++)
        {
            if (rewardInfo._AncientItem[ancientIndex] != 0u)
                return false;
        }

        return true;
    }

    public static void TableRewardDataToRewardInfo(TableRewardData tblReward, out RewardInfo rewardInfo)
    {
        // The slot indices set here must match the loop bounds in IsEmptyReward: Money 0-2, Rune
        // 0-4, AncientItem 0-4.
        rewardInfo = new RewardInfo();
        rewardInfo._Cash = tblReward.Cash;

        rewardInfo._Money[0] = tblReward.Gold;
        rewardInfo._Money[1] = tblReward.Wood;
        rewardInfo._Money[2] = tblReward.Stone;

        rewardInfo._Rune[0] = tblReward.FireRune;
        rewardInfo._Rune[1] = tblReward.WaterRune;
        rewardInfo._Rune[2] = tblReward.WindRune;
        rewardInfo._Rune[3] = tblReward.EarthRune;
        rewardInfo._Rune[4] = tblReward.LightRune;

        rewardInfo._AncientItem[0] = tblReward.SageStone;
        rewardInfo._AncientItem[1] = tblReward.Elixir;
        rewardInfo._AncientItem[2] = tblReward.BurningStone;
        rewardInfo._AncientItem[3] = tblReward.Mercury;
        rewardInfo._AncientItem[4] = tblReward.BlessingWater;

        rewardInfo._BattleStone = tblReward.BattleStone;
        rewardInfo._Exp = tblReward.Exp;
        rewardInfo._Medal = tblReward.Medal;
        rewardInfo._HeroPieceTID = tblReward.HeroPiece;
        rewardInfo._HeroPieceCnt = tblReward.HeroPieceCnt;
    }

    public static void OpenMsgBoxDefence()
    {
        // Shows a message box with fixed title and content string keys and a single button.
        MessageBox.Param param = new MessageBox.Param("MSG_TIMESHOP_LACK_TITLE", "MSG_BOX_CONTENTS_RUNE_HEROPIECE_BUY", null, MessageBox.MsgBoxStyle.Default, false);
        param += new MessageBox.ButtonInfo(null, string.Empty, null, true);
        GameMgr.Message.MessageBoxUI(param, false, true);
    }

    /// <summary>
    /// GetComponentsInChildren is called with true, so inactive children are changed too. A
    /// sortingOrder of 0 means "leave unchanged", so this method can't set a sorting order back to
    /// 0.
    /// </summary>
    public static void ChangeRenderQueue(GameObject gameObject, int renderQueue, int sortingOrder = 0)
    {
        Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            renderer.material.renderQueue = renderQueue;
            if (sortingOrder != 0)
            {
                renderer.sortingOrder = sortingOrder;
            }
        }
    }

    public static void GetViewTransfromPosition(Transform viewTransform, PosType posType)
    {
        // ratio is 0 when the screen rate delta equals the 16:9 delta and 1 when it is 4/3 of it.
        // For example, a quotient of 1.2 gives (1.2 - 1) * 3 = 0.6. Mathf.Lerp clamps t to [0, 1],
        // so any quotient outside 1 to 4/3 pins the position at one end.
        float ratio = (GameMgr.Perfomance.GetScreenRateDelta() / GlobalValue.s_Screen_16x9_RateDelta - 1f) * 3f;
        Vector3 current = viewTransform.localPosition;

        switch (posType)
        {
            case PosType.XY:
                {
                    // X moves from the 4x3 constant toward 0 as ratio grows, while Y moves from 0
                    // toward its 4x3 constant; z is always kept.
                    float posX = Mathf.Lerp(GlobalValue.s_UI_Creature_4x3_PosX, 0f, ratio);
                    float posY = Mathf.Lerp(0f, GlobalValue.s_UI_Creature_4x3_PosY, ratio);
                    viewTransform.localPosition = new Vector3(posX, posY, current.z);
                    break;
                }
            case PosType.XOnly:
                {
                    // Only x is interpolated here; y and z keep their current values.
                    float posX = Mathf.Lerp(GlobalValue.s_UI_Structure_4x3_PosX, 0f, ratio);
                    viewTransform.localPosition = new Vector3(posX, current.y, current.z);
                    break;
                }
        }
    }

    /// <summary>
    /// Does nothing when notice is false. The key is resolved through UIMgr.GetString with no
    /// format arguments and shown in red.
    /// </summary>
    private static void ShowNotice(bool notice, string key)
    {
        if (notice)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString(key, new object[0]), Color.red);
        }
    }

    /// <summary>
    /// When the client-side check flag is off, this returns true with no checks at all. Otherwise
    /// the battle-storage check applies to every battle type, and only GuildWar and GuildRaid get
    /// further checks.
    /// </summary>
    public static bool CheckAttackable(BattleType battleType, bool notice = true)
    {
        if (!GameMgr.Proc.m_UseCheckClientSide)
        {
            return true;
        }

        if (!GameMgr.Battle.IsPossibleBattleStorage())
        {
            ShowNotice(notice, "&(UI_IMPOSSIBLE_BATTLE)");
            return false;
        }

        switch (battleType)
        {
            case BattleType.GuildWar:
                {
                    // Outside the Battle war state this refuses silently, with no notice even when
                    // notice is true.
                    if (GameMgr.Guild.GuildWarState != GuildWarStateType.Battle)
                    {
                        return false;
                    }

                    GuildWarMember member = GameMgr.Guild.GetGuildWarMember(GameMgr.PcOwn.PcNo);
                    // The object cast forces a reference null check, so no overloaded == operator
                    // is used.
                    if ((object)member == null)
                    {
                        ShowNotice(notice, "MSG_BATTLE_GUILDWAR_OUTMEMBER");
                        return false;
                    }

                    if (member._AttackRemainCnt == 0)
                    {
                        ShowNotice(notice, "MSG_BATTLE_GUILDWAR_OVERCOUNT");
                        return false;
                    }
                    break;
                }
            case BattleType.GuildRaid:
                {
                    if (!GameMgr.Guild.GuildRaidFieldInfo._Participation)
                    {
                        ShowNotice(notice, "MSG_BATTLE_GUILDRAID_OUTMEMBER");
                        return false;
                    }

                    if (GameMgr.Guild.GuildRaidFieldInfo._RemainAttackCnt == 0)
                    {
                        // Guild raid reuses the guild war over-count message key.
                        ShowNotice(notice, "MSG_BATTLE_GUILDWAR_OVERCOUNT");
                        return false;
                    }
                    break;
                }
        }
        return true;
    }

    /// <summary>
    /// Uses +=, so the handlers are added to whatever is already attached rather than replacing it.
    /// </summary>
    private static void RegisterBattleEvents(ProcGame.OnBattle onStart, ProcGame.OnBattle onEnd)
    {
        GameMgr.ProcGame.m_OnBattleStart += onStart;
        GameMgr.ProcGame.m_OnBattleEnd += onEnd;
    }

    public static void AddBattleStartEndEvent()
    {
        // Clears every existing start and end handler first, including ones added elsewhere, so
        // repeated calls do not stack duplicates.
        GameMgr.ProcGame.m_OnBattleStart = null;
        GameMgr.ProcGame.m_OnBattleEnd = null;

        // Holds the hash of each UIType name, indexed by enum value; the array is sized by Max.
        int[] uiHashes = new int[(int)UIType.Max];
        for (int typeIndex = 0; typeIndex < uiHashes.Length; typeIndex++)
        {
            uiHashes[typeIndex] = ((UIType)typeIndex).ToString().GetHashCode();
        }

        List<string> openUIs = GameMgr.UI.m_ListOpenUI;
        for (int openIndex = 0; openIndex < openUIs.Count; openIndex++)
        {
            // Open UIs are matched by the hash of their name against the UIType name hashes. Names
            // not listed in UIType match nothing and are skipped.
            int hash = openUIs[openIndex].GetHashCode();

            if (hash == uiHashes[(int)UIType.UIGuild])
            {
                // Each branch fetches the UI by its enum name and registers its handlers only when
                // the cast succeeds and the UI reports it is open.
                GuildUI ui = GameMgr.UI.Get(UIType.UIGuild.ToString()) as GuildUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleGuildWar])
            {
                BattleGuildWarUI ui = GameMgr.UI.Get(UIType.UIBattleGuildWar.ToString()) as BattleGuildWarUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIGuildRaidBattleHistory])
            {
                GuildRaidBattleHistoryUI ui = GameMgr.UI.Get(UIType.UIGuildRaidBattleHistory.ToString()) as GuildRaidBattleHistoryUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleGuildRaid])
            {
                BattleGuildRaidUI ui = GameMgr.UI.Get(UIType.UIBattleGuildRaid.ToString()) as BattleGuildRaidUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleOccupation])
            {
                BattleOccupationUI ui = GameMgr.UI.Get(UIType.UIBattleOccupation.ToString()) as BattleOccupationUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleVersus])
            {
                BattleVersusUI ui = GameMgr.UI.Get(UIType.UIBattleVersus.ToString()) as BattleVersusUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleEvent])
            {
                BattleEventUI ui = GameMgr.UI.Get(UIType.UIBattleEvent.ToString()) as BattleEventUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
            else if (hash == uiHashes[(int)UIType.UIBattleHistory])
            {
                BattleHistoryUI ui = GameMgr.UI.Get(UIType.UIBattleHistory.ToString()) as BattleHistoryUI;
                if (ui != null && ui.IsOpen())
                    RegisterBattleEvents(ui.onBattleStart, ui.onBattleEnd);
            }
        }
    }

    public enum PosType
    {
        XY = 0,
        XOnly = 1
    }

    /// <summary>
    /// Entry names double as UI lookup names and must equal the strings in m_ListOpenUI. A new
    /// entry placed before Max gets a hash automatically, but it still needs its own branch in
    /// AddBattleStartEndEvent.
    /// </summary>
    public enum UIType
    {
        UIGuild = 0,
        UIBattleGuildWar = 1,
        UIGuildRaidBattleHistory = 2,
        UIBattleGuildRaid = 3,
        UIBattleOccupation = 4,
        UIBattleVersus = 5,
        UIBattleEvent = 6,
        UIBattleHistory = 7,
        Max = 8
    }
}
