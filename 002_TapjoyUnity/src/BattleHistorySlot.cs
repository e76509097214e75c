/*
 * Fills one battle-history row from a BattleHistoryInfo. Init lights the icon for the info's type,
 * stores _InfoKey in the row's UI_Data, and sets the title, log and time labels. SetLogMessage
 * builds the localized log line from the battle type, the result and the viewing side.
 */
using UnityEngine;

public class BattleHistorySlot : WrapContentSlot {
    [SerializeField]     private UI_Data m_Data;
    [SerializeField] private UILabel m_ModeNameLabel;
    [SerializeField] private UILabel m_BattleLogLabel;
    [SerializeField] private UILabel m_LogTimeLabel;
    [SerializeField] private GameObject[] m_BattleTypeIcon = new GameObject[(int)BattleType.MAX];

    public void Init(BattleHistoryInfo info, BattleHistoryUI.ContentType contentType) {
        base.Init();

        // Only the icon whose index equals info._Type is active; the array has one slot per type
        // value below BattleType.MAX.
        for (int i = 0; i < (int)BattleType.MAX; i++) {
            UtilGameObject.SetActive(m_BattleTypeIcon[i], i == info._Type);
        }

        m_Data.m_UInt64 = info._InfoKey;
        m_ModeNameLabel.text = UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", info._Type));
        m_BattleLogLabel.text = SetLogMessage(info._No, info._Lv, info._Nm, (BattleType)info._Type, (BattleResultType)info._Result, contentType);
        m_LogTimeLabel.text = UIMgr.SetLogTime(TimeUtil.FileTimeToLong(info._StartTime));
    }

    string SetLogMessage(long userNo, byte lv, string name, BattleType battleType, BattleResultType result, BattleHistoryUI.ContentType contentType) {
        // On the defence side the stored result is mirrored: Victory shows as Defeat, and any
        // other result shows as Victory.
        if (contentType == BattleHistoryUI.ContentType.Def)
            result = result == BattleResultType.Victory ? BattleResultType.Defeat : BattleResultType.Victory;

        // Only USER battles put the side in the key, e.g. USER, Atk, Victory gives
        // MSG_BATTLEHISTORY_USER_ATK_VICTORY; ARENA with Defeat gives
        // MSG_BATTLEHISTORY_ARENA_DEFEAT.
        string msg = battleType == BattleType.USER
            ? string.Format("MSG_BATTLEHISTORY_{0}_{1}_{2}", battleType.ToString().ToUpper()
            , contentType.ToString().ToUpper(), result.ToString().ToUpper())
            : string.Format("MSG_BATTLEHISTORY_{0}_{1}", battleType.ToString().ToUpper()
            , result.ToString().ToUpper());

        if (string.IsNullOrEmpty(name)) {
            name = GameMgr.ProcGame.GetBattleTargetName(battleType, (uint)userNo);
        }

        // DUNGEONPVP rows and level-0 rows show the bare name; other rows get the level combined
        // with the name by MakeLvName.
        if (battleType == BattleType.DUNGEONPVP || lv == 0) {
            return UIMgr.GetString(msg, name);
        }

        return UIMgr.GetString(msg, UIMgr.MakeLvName(lv, name));
    }
}
