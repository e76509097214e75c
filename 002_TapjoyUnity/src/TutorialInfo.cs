/*
 * Pairs a tutorial's table data with a completion-sent flag.
 */
using UnityEngine;

public class TutorialInfo
{
    public bool m_bSendComplete;
    public TableTutorialData m_TutorialData;
}
