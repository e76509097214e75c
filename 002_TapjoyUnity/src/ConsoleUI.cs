/*
 * Runs the "UIConsole" window, whose replay sub-window takes a report key. The replay button
 * parses that key and asks the community server for the battle replay, then closes the console.
 */
using UnityEngine;

public class ConsoleUI : WrapUIBase
{
    [SerializeField]
    GameObject m_ReplayWindow;
    [SerializeField]
    UILabel m_ReportKeyLabel;

    public ConsoleUI()
    { }

    private void Awake()
    {
        Init("UIConsole");

        // The replay sub-window starts hidden and is shown only through
        // Callback_ClickReplayWindow.
        UtilGameObject.SetActive(m_ReplayWindow, false);
    }

    #region WrapUIBase override functions
    public override void InitData()
    {
        base.InitData();
    }

    public override bool Open(params object[] param)
    {
        if (!base.Open(param))
            return false;

        return true;
    }

    public override bool Close()
    {
        if (!base.Close())
            return false;

        return true;
    }
    #endregion WrapUIBase override functions

    #region Callback function
    public void Callback_ClickReplayWindow()
    {
        // The key label is cleared before the window opens, so a previous key is not reused.
        m_ReportKeyLabel.text = string.Empty;
        UtilGameObject.SetActive(m_ReplayWindow, true);
    }

    public void Callback_ClickCloseReplayWindow()
    {
        UtilGameObject.SetActive(m_ReplayWindow, false);
    }

    public void Callback_ClickReplayBtn()
    {
        long reportKey = 0;
        // Empty or non-numeric text returns without sending, and the window stays open.
        if ( !long.TryParse(m_ReportKeyLabel.text, out reportKey))
            return;

        GameMgr.Network.SendReportBattleReplay(ServerType.Community, reportKey);

        GameMgr.UI.Close("UIConsole");
    }
    #endregion Callback function
}
