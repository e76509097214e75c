/*
 * Plays a table-driven conversation between two portraits and moves to the next sentence on each
 * skip. When a table's lines run out, it follows NextDialogTID into the next table. Open hides a
 * named UI while the dialog is up. Close reopens that UI and then calls the end callback, in that
 * order. A speaker is taken either from inline table fields or from an object-table entry.
 */
using UnityEngine;

using System;


public class DialogUI : WrapUIBase
{
	/// <summary>
	/// Holds one portrait's identity. It compares by value on all four fields, so SetSpeaker can
	/// skip redrawing a portrait whose speaker has not changed.
	/// </summary>
	class Speaker
	{
		public string m_Name;
		public RaceType m_Race;
		public string m_IconName;
		public bool m_ReverseImg;

		public Speaker(string name, RaceType race, string iconName, bool reverseImg)
		{
			m_Name			= name;
			m_Race			= race;
			m_IconName		= iconName;
			m_ReverseImg	= reverseImg;
		}

		public override bool Equals(object obj)
		{
			if (null == obj)
				return false;

			Speaker other = obj as Speaker;

			if (null == other)
				return false;

			return this.Equals(other);
		}

		public bool Equals(Speaker other)
		{
			if (null == other)
				return false;

			return (
				m_Name			.Equals(other.m_Name			) &&
				m_Race			.Equals(other.m_Race			) &&
				m_IconName		.Equals(other.m_IconName		) &&
				m_ReverseImg	.Equals(other.m_ReverseImg		)
			);
		}

		/// <summary>
		/// Two nulls or the same reference are equal; one null against a non-null is not. Otherwise
		/// equality falls through to the field-by-field Equals.
		/// </summary>
		public static bool operator ==(Speaker a, Speaker b)
		{
			if (object.ReferenceEquals(a, b))
				return true;

			if ((object)a == null || (object)b == null)
				return false;

			return a.Equals(b);
		}

		public static bool operator !=(Speaker a, Speaker b)
		{
			return !(a == b);
		}

		/// <summary>
		/// XOR of the four field hashes, which is consistent with the value equality above.
		/// </summary>
		public override int GetHashCode()
		{
			return
				m_Name			.GetHashCode() ^
				m_Race			.GetHashCode() ^
				m_IconName		.GetHashCode() ^
				m_ReverseImg	.GetHashCode();
		}
	}

	public delegate void CB_DialogEnd();

	const int		MAX_SPEAKER_COUNT = 2;

	GameObject		m_ScreenArea	;

	/// <summary>
	/// Index 0 is the left portrait and index 1 the right one, in every per-speaker array.
	/// </summary>
	UISprite[]		m_Icon			= new UISprite[MAX_SPEAKER_COUNT];
	UILabel[]		m_NameLabel		= new UILabel [MAX_SPEAKER_COUNT];

	UILabel			m_CommentLabel	;
	UISprite		m_BackPanel		;
	BoxCollider		m_Collider		;

	GameObject		m_EndButton		;

	/// <summary>
	/// Position of the next line to show in m_Table.Dialog. It is advanced by ShowNextSentence and
	/// reset to 0 on each table change and on Close.
	/// </summary>
	int						m_CurrentDialogIndex= 0;
	TableDialogData			m_Table		= null;
	Speaker[]				m_Speaker	= new Speaker[MAX_SPEAKER_COUNT];
	CB_DialogEnd			m_fnDialogEnd = null;
	/// <summary>
	/// A UI closed for as long as the dialog is open and reopened by Close.
	/// </summary>
	WrapUIBase				m_DelayedUI = null;


	void	Awake()
	{
		Init("UIDialog");

		{
			m_ScreenArea = m_Transform.Find("ScreenArea").gameObject;

			for (int i = 0; i < MAX_SPEAKER_COUNT; ++i)
			{
				m_Icon[i] = m_ScreenArea.transform.Find(string.Format("DialogBG/Portrait{0}", i + 1)).GetComponent<UISprite>();
				m_NameLabel[i] = m_Icon[i].transform.Find("BG/Name").GetComponent<UILabel>();
			}

			m_CommentLabel	= m_ScreenArea.transform.Find("DialogBG/CommentLabel"	).GetComponent<UILabel		>();
			m_BackPanel		= m_ScreenArea.transform.Find("BackPanel"				).GetComponent<UISprite		>();
			m_Collider		= m_ScreenArea.transform.Find("BackPanel"				).GetComponent<BoxCollider	>();

			m_EndButton		= m_ScreenArea.transform.Find("DialogBG/EndButton").gameObject;
		}
	}


	//-----------------------------------------------------------------------
	public override bool	Open(params object[] param)
	{
		// Needs the talk TID, the end callback and the delayed-UI name. The transparency and
		// tutorial-end flags are optional and default to false.
		if (param.Length < 3)
			return false;

		// Open에 파라미터가 아주 많아지네...
		uint			talkTID				= (uint)param[0];
		// These are direct casts, so param[0] must be a boxed uint and the others must have
		// exactly the listed types.
		CB_DialogEnd	fnDialogEnd			= (CB_DialogEnd)param[1];
		string			delayedUIName		= (string)param[2];
		bool			isTransparent		= param.Length < 4 ? false : (bool)param[3];
		bool			isTutorialTalkEnd	= param.Length < 5 ? false : (bool)param[4];

		if (base.Open() == false)
			return false;

		//-------
		m_Table				= GameMgr.TableDialog.Get(talkTID);
		m_fnDialogEnd		= fnDialogEnd;
		// Looked up by name. A name that finds nothing leaves m_DelayedUI null, so no UI is hidden
		// or restored.
		m_DelayedUI			= GameMgr.UI.Get(delayedUIName);

		if (null != m_Collider)
			m_Collider.enabled = true;

		if (m_DelayedUI != null)
			m_DelayedUI.Close();

		// If the TID finds no table, this closes the dialog at once, and Open still goes on to set
		// the panel alpha and return true.
		ShowNextSentence();

		// A transparent dialog keeps the back panel at 0.01 alpha instead of 1.
		m_BackPanel.alpha = isTransparent == true ? 0.01f : 1f;
		UtilGameObject.SetActive(m_EndButton, isTutorialTalkEnd);

		return true;
	}

	public override bool	Close()
	{
		if (base.Close() == false)
			return false;

		//--------
		m_CurrentDialogIndex = 0;

		if (null != m_Collider)
			m_Collider.enabled = false;

		// The delayed UI is reopened before the end callback runs, so the callback sees it already
		// open.
		if (m_DelayedUI != null)
			m_DelayedUI.Open();

		if (m_fnDialogEnd != null)
			m_fnDialogEnd();

		return true;
	}


	//-----------------------------------------------------------------------
	void	SetSpeaker(uint tid, bool reverseImg, int idx)
	{
		// Resolves a speaker by object TID. An unknown TID shows an error box and hides that
		// portrait, but leaves m_Speaker[idx] unchanged.
		TableObjectData objectData = GameMgr.TableObject.Get(tid);

		if (objectData == null)
		{
			GameMgr.Message.SimpleMsgBox("오류", "다이얼로그의 ObjectTID가 잘못됨");
			UtilGameObject.SetActive(m_Icon[idx].gameObject, false);
		}
		else
		{
			SetSpeaker(objectData.Name, (RaceType)objectData.Race, objectData.Icon, reverseImg, idx);
		}
	}

	/// <summary>
	/// An empty name clears the slot and hides the portrait. A non-empty name updates the icon,
	/// flip and name label only when the new Speaker differs from the stored one.
	/// </summary>
	void	SetSpeaker(string name, RaceType race, string iconName, bool reverseImg, int idx)
	{
		if (string.IsNullOrEmpty(name) == true)
		{
			m_Speaker[idx] = null;
			UtilGameObject.SetActive(m_Icon[idx].gameObject, false);
		}
		else
		{
			Speaker speaker = new Speaker(name, race, iconName, reverseImg);

			if (m_Speaker[idx] != speaker)
			{
				m_Speaker[idx] = speaker;

				GameMgr.Icon.SetIcon(m_Icon[idx], IconMgr.Type.NPC, iconName);
				m_Icon[idx].flip	= reverseImg == true ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;

				m_NameLabel[idx].text   = UIMgr.GetString(name);
				if(m_NameLabel[idx].text.Equals(name) == true)
					m_NameLabel[idx].text = UIMgr.GetString(name);

				UtilGameObject.SetActive(m_Icon[idx].gameObject, true);
			}
		}
	}

	void	SetSpeakerStatus(bool activeLeft, bool activeRight)
	{
		// An inactive speaker's name label is hidden and its portrait is tinted gray.
		UtilGameObject.SetActive(m_NameLabel[0].gameObject, activeLeft );
		UtilGameObject.SetActive(m_NameLabel[1].gameObject, activeRight);

		// icon simple color set
		if (null != (UnityEngine.Object)m_Icon[0])
		{
			m_Icon[0].color = activeLeft == true ? Color.white : Color.gray;
		}
		if (null != (UnityEngine.Object)m_Icon[1])
		{
			m_Icon[1].color = activeRight == true ? Color.white : Color.gray;
		}
	}

	void	ShowNextSentence()
	{
		if (m_Table == null)
		{
			Close();
		}
		else if (m_Table.Dialog.Count > m_CurrentDialogIndex)
		{
			// A TID of 0 means the speaker comes from the inline name, race and icon fields;
			// otherwise it is looked up in the object table.
			if (m_Table.TIDLeft == 0)
				SetSpeaker(m_Table.NameLeft	, (RaceType)m_Table.RaceLeft	, m_Table.IconLeft	, m_Table.ReverseLeft  > 0, 0);
			else
				SetSpeaker( m_Table.TIDLeft	, m_Table.ReverseLeft > 0, 0);

			if (m_Table.TIDRight == 0)
				SetSpeaker(m_Table.NameRight, (RaceType)m_Table.RaceRight	, m_Table.IconRight , m_Table.ReverseRight > 0, 1);
			else
				SetSpeaker( m_Table.TIDRight, m_Table.ReverseRight > 0, 1);

			SetSpeakerStatus(m_Table.ActiveLeft > 0, m_Table.ActiveRight > 0);

			m_CommentLabel.text = UIMgr.GetString(m_Table.Dialog[m_CurrentDialogIndex]);

			// The {username} placeholder is replaced only during a tutorial.
			if ( GameMgr.Tutorial.IsPlayTutorial() )
				m_CommentLabel.text = m_CommentLabel.text.Replace("{username}", GameMgr.PcOwn.PcName);

			++m_CurrentDialogIndex;
		}
		else
		{
			// Resetting to 0 before the lookup means the next table starts from its first line.
			m_CurrentDialogIndex = 0;
			m_Table = GameMgr.TableDialog.Get(m_Table.NextDialogTID);

			if (m_Table == null)
			{
				Close();
			}
			else
			{
				ShowNextSentence();
			}
		}
	}



	#region Callback
	public void	Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// The end button closes the dialog and, if a tutorial is running, skips the rest of that
	/// tutorial.
	/// </summary>
	public void	Callback_TalkEnd()
	{
		m_CurrentDialogIndex = 0;
		Close();
		if ( GameMgr.Tutorial.IsPlayTutorial() )
			GameMgr.Tutorial.SkipTutorial();
	}

	public void	Callback_Skip()
	{
		ShowNextSentence();
	}
	#endregion
}
