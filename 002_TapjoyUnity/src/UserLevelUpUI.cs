/*
 * Plays the level-up sound and shows the player's new level. When the town-hall level cap rose, it
 * also shows an unlock line. It closes itself three seconds later. Open compares the previous
 * level's table row with the current one to spot a cap change.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 유저의 레벨업을 확인. 연출을 재삼해준다.
/// </summary>
public class UserLevelUpUI : WrapUIBase
{
    GameObject m_ScreenArea;
    UILabel m_LevelLabel;
    UILabel m_UnlockLabel;

    void Awake()
    {
        Init("UIUserLevelUp", false);
        m_ScreenArea = m_Transform.Find("ScreenArea").gameObject;
        m_LevelLabel = m_ScreenArea.transform.Find("LevelUpImg/Label").GetComponent<UILabel>();
        m_UnlockLabel = m_ScreenArea.transform.Find("UnlockLabel").GetComponent<UILabel>();

        m_TweeningAlphaTime = 1.0f;
    }

    public override bool Open(params object[] param)
    {
        if (false == base.Open(param))
        {
            return false;
        }

        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Levelup, 0.1f);

        m_LevelLabel.text = GameMgr.PcOwn.PcLv.ToString();

        // If no row comes back for the previous level, the else branch hides the unlock line.
        TablePcLvUpData prevTableData = GameMgr.TablePcLvUp.Get((ushort)(GameMgr.PcOwn.PcLv-1));
        TablePcLvUpData nextTableData = GameMgr.PcOwn.m_PcLvUpTable;

        if (prevTableData != null && nextTableData.HallLvMax - prevTableData.HallLvMax != 0)
        {
            string defaultStructureName = string.Empty;

            // The three known races use the same hall name key. Any other race returns true early,
            // leaving the unlock label as it was and skipping the auto-close coroutine.
            switch (GameMgr.PcOwn.Race)
            {
                case RaceType.Human:
                    defaultStructureName = UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTOWNHALL)");
                    break;
                case RaceType.HolyLand:
                    defaultStructureName = UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTOWNHALL)");
                    break;
                case RaceType.Lost:
                    defaultStructureName = UIMgr.GetString("&(OBJTBL_NAME_STRUCTURE_HUMANTOWNHALL)");
                    break;
                default:
                    return true;
            }
            // The message shows the new cap from the current level's row.
            m_UnlockLabel.text = UIMgr.GetString("MSG_PCLEVELUP_UNLOCK_HALL", defaultStructureName, nextTableData.HallLvMax);
            m_UnlockLabel.gameObject.SetActive(true);
        }
        else
            m_UnlockLabel.gameObject.SetActive(false);


        //기간이 지나면 닫는다.
        StartCoroutine(CoTimeClose());
        return true;
    }

    public override bool Close()
    {
        if (base.Close() == false)
            return false;

        return true;
    }

    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// Runs three seconds after opening, and calls Close again even if the user has already closed
    /// the popup.
    /// </summary>
    IEnumerator CoTimeClose()
    {
        yield return new WaitForSeconds(3.0f);
        Close();
    }
}
