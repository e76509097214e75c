/*
 * A scroll-list row for one friendly-battle history entry. Init fills the name and win labels and
 * stores the entry with a replay callback. Callback_ClickReplay later passes that same entry to
 * the callback.
 */
using System;
using UnityEngine;

public class BattleInfoSlot : UIDragScrollView
{
	[SerializeField]
	UISprite m_SlotSprite;
	[SerializeField]
	UILabel m_UserName;
	[SerializeField]
	UILabel m_Result;
	[SerializeField]
	UIButton m_ReplayButton;

	Action<BattleFriendlyChatHistory> m_ActionReplay;
	BattleFriendlyChatHistory m_History;

	public void Init(BattleFriendlyChatHistory history, string buttonSprite, Action<BattleFriendlyChatHistory> actionReplay)
	{
		// A null history returns at once, so the entry, callback and labels from an earlier Init
		// stay as they were.
		if(history == null)
		{
			return;
		}

		m_History = history;
		m_ActionReplay = actionReplay;

		m_UserName.text = m_History._PcNm;
		// The result label shows the localized win word only for a WIN result. Any other result
		// leaves it empty.
		m_Result.text = (history._Result == (int)BattleResultType.WIN)?UIMgr.GetString("&(UI_WORD_WIN)"):String.Empty;

		if(!String.IsNullOrEmpty(buttonSprite))
		{
			m_ReplayButton.normalSprite = buttonSprite;
		}
	}

	public void Callback_ClickReplay()
	{
		if(m_ActionReplay != null && m_History != null)
		{
			m_ActionReplay(m_History);
		}
	}
}
