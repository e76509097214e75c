/*
 * Shows a help popup for a battle type and advances the running tutorial when it opens and closes.
 * Open expects exactly one argument, a BattleType, and fills the title and description for three
 * types. Close moves whichever tutorial is running to its next step. Update resets the scrollbar
 * once after each open.
 */
using UnityEngine;

public class TutorialPopupUI : WrapUIBase
{
    [SerializeField]
    public UILabel m_TitleText;
    [SerializeField]
    public UILabel m_HelpDesc;
    [SerializeField]
    public UIProgressBar m_Scrollbar;

    private bool m_Opened = false;

    private void Awake()
    {
        Init("UITutorialPopup", false);
    }

    public override void InitData()
    {
        base.InitData();
    }

    public override bool Open(params object[] param)
    {
        // Any other argument count is rejected before base.Open runs, so the popup stays closed.
        if (param.Length != 1)
            return false;

        if (base.Open(param) == false)
            return false;

        // Other battle types leave both labels as they were, yet the popup still opens.
        BattleType eBattleType = (BattleType)param[0];
        switch (eBattleType)
        {
            case BattleType.OCCUPATION:
                m_TitleText.text = UIMgr.GetString("&(UI_BATTLE_TITLE_TYPE1)");
                m_HelpDesc.text = UIMgr.GetString("&(UI_GUIDE_TYPE1_DESC)");

                if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
                    GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.ReadHelpDesc);
                break;
            case BattleType.VERSUS:
                m_TitleText.text = UIMgr.GetString("&(UI_BATTLE_TITLE_TYPE2)");
                m_HelpDesc.text = UIMgr.GetString("&(UI_GUIDE_TYPE2_DESC)");

                if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Versus))
                    GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.ReadHelpDesc);
                break;
            case BattleType.DEFENCE:
                m_TitleText.text = UIMgr.GetString("&(UI_BATTLE_TITLE_TYPE4)");
                m_HelpDesc.text = UIMgr.GetString("&(UI_GUIDE_TYPE4_DESC)");

                if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Defence))
                    GameMgr.Tutorial.SetBattleDefenceStep(TutorialMgr.BattleDefenceStep.ReadHelpDesc);
                break;
        }

        // Lets Update reset the scrollbar to zero on the next frame.
        m_Opened = true;
        return true;
    }

    public override bool Close()
    {
        if (base.Close() == false)
            return false;

        // Only the first running tutorial in this order is advanced, whichever battle type was
        // shown.
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Occupation))
            GameMgr.Tutorial.SetBattleOccupationStep(TutorialMgr.BattleOccupationStep.SelectAttackPlace);
        else if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Versus))
            GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.SelectEnemyBtn);
        else if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Defence))
            GameMgr.Tutorial.SetBattleDefenceStep(TutorialMgr.BattleDefenceStep.DefenceEnd);

        return true;
    }

    public void Update()
    {
        if (m_Opened)
        {
            m_Scrollbar.value = 0f;
            m_Opened = false;
        }
    }
    
    public void CallbackClose()
    {
        Close();
    }
}
