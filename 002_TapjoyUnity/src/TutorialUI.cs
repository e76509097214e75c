/*
 * Tutorial overlay that opens without the alpha tween; its cancel button skips the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialUI : WrapUIBase
{
    public override void InitData()
    {
        base.InitData();
        m_UseAlphaTween = false;
    }

    public void Callback_CancelClick()
    {
        GameMgr.Tutorial.SkipTutorial();
    }
}
