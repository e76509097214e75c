/*
 * Guild-channel chat row. SetDataByTypeGuild first resets visibility and layout. It then picks, by
 * ChatGuildKind, the message text and which buttons or progress area to show, and sums the visible
 * heights to size the background. Later calls update a row already shown: the support helpers
 * redraw the progress bar or swap the support button for a message, and ChangeSubLabelText
 * replaces the join buttons with a result line. The button callbacks send network requests using
 * the PcNo stored from the chat data.
 */
using System;
using UnityEngine;

public class ChatGuildItem : ChatBaseItem
{
	[SerializeField]
	private UILabel m_SubMessage;
	
	[SerializeField]
	private UILabel m_PositionLabel;


	[SerializeField] private GameObject m_SupportButtonArea;
	[SerializeField] private GameObject m_SupportButton;
	[SerializeField] private UILabel m_SupportButtonLabel;

	[SerializeField]
	private GameObject m_SupportProgressArea;
	[SerializeField]
	private UISprite m_SupportProgress;
	[SerializeField]
	private UISprite m_SupportProgressIcon;
	[SerializeField]
	private UILabel m_SupportProgressCount;

	[SerializeField]
	private GameObject m_SupportReqButtonGroup;
	[SerializeField]
	private GameObject m_AllowBtn;
	[SerializeField]
	private GameObject m_RejectBtn;

	[SerializeField]
	private GameObject m_BattleBtn;

	/// <summary>
	/// Set by the first SetDataByTypeGuild call, which records the message color and the progress
	/// area position.
	/// </summary>
	private bool m_HasDefaultLayout;
	private Color m_MessageDefaultColor;
	private Vector3 m_SupportProgressBasePos;

	public override void SetDataByTypeGuild(ChatData data)
	{
		m_NickName.gameObject.SetActive(true);
		m_RankImage.gameObject.SetActive(true);
		m_TimeLabel.gameObject.SetActive(true);
		m_PositionLabel.gameObject.SetActive(true);

		m_SupportReqButtonGroup.SetActive(false);
		m_SubMessage.gameObject.SetActive(false);

		m_SupportProgressArea.SetActive(false);

		m_SupportButtonArea.SetActive(false);

		// The defaults are captured once and restored on every call. SUPPORT moves the progress
		// area and BATTLE_SHARE recolors the message, so without the restore those changes would
		// carry over and the offsets would pile up across calls.
		if (m_HasDefaultLayout == false)
		{
			m_MessageDefaultColor = m_Message.color;
			m_SupportProgressBasePos = m_SupportProgressArea.transform.localPosition;
			m_HasDefaultLayout = true;
		}
		m_Message.color = m_MessageDefaultColor;
		m_SupportProgressArea.transform.localPosition = m_SupportProgressBasePos;


		// nameHeight starts at 15 and some kinds add to it. The other three heights stay 0 unless
		// a kind shows that part. All of them are added into the final height.
		int nameHeight = 15;
		int bottomUiHeight = 0;
		int subMessageHeight = 0;
		int supportAreaHeight = 0;


		ChatGuildKind guildKind = (ChatGuildKind)data._Kind;

		// A row is colored as the local player's own when its sender name equals the player's
		// name.
		if (data._Name == GameMgr.PcOwn.PcName)
		{
			m_NickName.color = GlobalValue.s_NickNameColor_Me;
		}
		else
		{
			m_NickName.color = GlobalValue.s_NickNameColor_You;
		}

		m_NickName.text = data._Name;

		switch ((ChatGuildKind)data._Kind)
		{	
		case ChatGuildKind.DEFAULT:
			{
				m_Message.text = data._Message;
			}
			break;

		case ChatGuildKind.REQ_JOIN:
			{
				// Stores the applicant's PcNo for the allow and reject callbacks.
				m_PcNo = data._PcNo;

				m_SupportReqButtonGroup.SetActive(true);
				m_PositionLabel.gameObject.SetActive(false);

				m_AllowBtn.SetActive(true);
				m_RejectBtn.SetActive(true);
				m_BattleBtn.SetActive(false);

				bottomUiHeight = m_SupportReqButtonGroup.GetComponent<UIWidget>().height;

				string sGuildChat = GetGuildChatMsgByKind(guildKind);
				m_Message.text = sGuildChat;
			}
			break;
		case ChatGuildKind.JOIN_RESULT:
			{
				m_PositionLabel.gameObject.SetActive(false);
				m_SubMessage.gameObject.SetActive(true);


				string sGuildChat = GetGuildChatMsgByKind(guildKind);
				m_SubMessage.text = sGuildChat;

				string joinApply = GetGuildChatMsgByKind(ChatGuildKind.REQ_JOIN);
				// The main line shows the join-request text, and the sub line shows this result's
				// text.
				m_Message.text = joinApply;

				subMessageHeight = m_SubMessage.height;
			}
			break;
		case ChatGuildKind.SUPPORT:
			{
				m_SupportProgressArea.SetActive(true);


				m_Message.text = data._Message;

				// An empty message falls back to the kind's localized text.
				if (String.IsNullOrEmpty(data._Message))
				{
					string sGuildChat = GetGuildChatMsgByKind(guildKind);
					m_Message.text = sGuildChat;
				}

				UpdateSupportProgressBar(data._DonateInfo._Curr, data._DonateInfo._Max);

				m_SupportProgressIcon.spriteName = "Btn_Train";


				supportAreaHeight = m_SupportProgressArea.GetComponent<UIWidget>().height;

				// Only other players' requests get a support button. For example, with max 10 and
				// current 10, the remaining count is 0 and a thank-you message replaces the
				// button.
				if (GameMgr.PcOwn.IsMe(data._PcNo) == false)
				{
					m_SupportButtonArea.SetActive(true);
					m_SupportButton.SetActive(true);
					m_SupportButtonLabel.gameObject.SetActive(true);

					int SupportButtonHeight = m_SupportButtonArea.GetComponent<UIWidget>().height;

					supportAreaHeight += SupportButtonHeight;

					Vector3 progressBarPos = m_SupportProgressArea.transform.localPosition;

					// Moves the progress area up by the button area's y plus twice the button
					// height. The restore near the top undoes this on the next call.
					progressBarPos.y += m_SupportButtonArea.transform.localPosition.y + (SupportButtonHeight*2);

					m_SupportProgressArea.transform.localPosition = progressBarPos;

					int subNum = data._DonateInfo._Max - data._DonateInfo._Curr;

					if (subNum <= 0)
					{
						UpdateSupportAreaMessage(UIMgr.GetString("MSG_GUILDSUPPORT_POPUP_THANKYOU"));
					}
				}
			}
			break;	
		case ChatGuildKind.BATTLE_SHARE:
			{
				// Needs at least three '|'-separated fields. Field 1 is parsed as a byte
				// BattleType, whose upper-cased name completes the localization key. Field 2 is
				// shown as the sub line.
				string[] msgArray = data._Message.Split(new char[] {'|'});
				if (msgArray.Length > 2)
				{
					var battleType = (BattleType)Byte.Parse(msgArray[1]);

					m_Message.color = Color.magenta;
					m_Message.text = UIMgr.GetString("MSG_GUILDCHAT_BATTLESHARE_" + battleType.ToString().ToUpper());

					m_SubMessage.gameObject.SetActive(true);
					m_SubMessage.color = Color.white;
					m_SubMessage.text = msgArray[2];

					nameHeight += m_SubMessage.height + 15;
				}
			}
			break;
		case ChatGuildKind.GVG_ENTER:
		case ChatGuildKind.GVG_EXIT:
			{
				m_Message.text = GetGuildChatMsgByKind(guildKind, data);
				nameHeight += 10;
			}
			break;
		case ChatGuildKind.FRIENDLY_BATTLE:
			{
				// Reuses the join button group but shows only the battle button. The nickname is
				// replaced by a formatted title containing the sender name.
				m_SupportReqButtonGroup.SetActive(true);

				m_PositionLabel.gameObject.SetActive(false);

				m_AllowBtn.SetActive(false);
				m_RejectBtn.SetActive(false);
				m_BattleBtn.SetActive(true);

				bottomUiHeight = m_SupportReqButtonGroup.GetComponent<UIWidget>().height;

				m_NickName.text = String.Format(UIMgr.GetString("MSG_FRIENDLYBATTLE_CHAT_TITLE"), data._Name);

				m_Message.text = data._Message;
			}
			break;
		default:
			{
				m_Message.text = GetGuildChatMsgByKind(guildKind, data);
				nameHeight += 10;
			}
			break;
		}


		// Time and rank apply to every kind. The rank medal is hidden when the rank table has no
		// row for the rank.
		UpdateTime((int)data._ElaspedTime);

		TableRankData rankTableData = GameMgr.Table._TableRank.Get(data._Rank);
		
		
		if (rankTableData != null)
		{
			UtilGameObject.SetActive(m_RankImage.gameObject, true);

			UIMgr.SetMainUISprite(ref m_RankImage, string.Format("RankMedal_{0}", rankTableData.Icon));
			UIMgr.SetMainUISprite(ref m_RankStep, string.Format("RankMedal_0{0}", rankTableData.Step));
		}
		else
		{
			UtilGameObject.SetActive(m_RankImage.gameObject, false);
		}

		m_PositionLabel.text = GetGradeText(guildKind,  (GuildMemberGrade)data._Grade);

		int height = m_NickName.height + m_Message.height + m_TimeLabel.height + bottomUiHeight + subMessageHeight + supportAreaHeight + nameHeight;

		// The height is at least the background's current height and is written back to it. A
		// reused row therefore never gets shorter here.
		m_Height = Mathf.Max(m_Background.height, height);
		m_Background.height = m_Height;
		m_Background.ResizeCollider();
	}

	/// <summary>
	/// Hides the join buttons and shows the formatted reject text with accept as its argument. The
	/// height is rebuilt from the fixed labels plus 15, with no minimum applied.
	/// </summary>
	public void ChangeSubLabelText(string accept)
	{
		m_SupportReqButtonGroup.SetActive(false);
		m_SubMessage.gameObject.SetActive(true);


		string rejectge = UIMgr.GetString("MSG_GUILDCHAT_JOINREJECT");
		

		m_SubMessage.text = String.Format(rejectge,  accept);

		m_Height = m_NickName.height + m_Message.height + m_TimeLabel.height
			+ m_SubMessage.height + 15;
		

		m_Background.height = m_Height;
	}

	/// <summary>
	/// The key is "MSG_GUILDCHAT_" plus the upper-cased kind name, e.g. GVG_ENTER gives
	/// MSG_GUILDCHAT_GVG_ENTER. Every kind except the default branch reads data. An empty string is
	/// returned when parsing or lookup fails.
	/// </summary>
	string GetGuildChatMsgByKind(ChatGuildKind kind, ChatData data = null)
	{
		string returnString = String.Empty;
		string format = String.Format("MSG_GUILDCHAT_{0}", kind.ToString().ToUpper());

		switch (kind)
		{
		case ChatGuildKind.LV_UP:
		{
			returnString = UIMgr.GetString(format, data._Grade);
			break;
		}
		case ChatGuildKind.GRADE_UP:
		case ChatGuildKind.GRADE_DOWN:
		{
			// TryParse always overwrites this start value, with 0 on failure. The message holds a
			// grade number and a second token, separated by a space, and the second token becomes
			// the second format argument.
			byte gradeTid = 4;

			var dataList = data._Message.Split(new char[] { ' ' });

			if (Byte.TryParse(dataList[0], out gradeTid))
			{
				GuildMemberGrade grade = (GuildMemberGrade)gradeTid;

				string gradeText = UIMgr.GetString(String.Format("MSG_GUILD_GRADE_{0}", grade.ToString().ToUpper()));

				returnString = UIMgr.GetString(String.Format("MSG_GUILDCHAT_{0}", kind.ToString().ToUpper()), gradeText, dataList[1]);
			}
			break;
		}
		case ChatGuildKind.GVG_ENTER:
		case ChatGuildKind.GVG_EXIT:
		{
			returnString = UIMgr.GetString(format, data._Name);
			break;
		}
		case ChatGuildKind.GVG_START:
		case ChatGuildKind.GVG_END:
		{
			int stageId = 0;
			// The message holds a stage id. The raid table row's localized name becomes the format
			// argument.
			bool parseResult = Int32.TryParse(data._Message, out stageId);

			if (parseResult)
			{
				TableGuildRaidData tableData = GameMgr.TableGuildRaid.Get(Convert.ToUInt32(stageId));
				if (tableData != null)
				{
					returnString = UIMgr.GetString(format, UIMgr.GetString(tableData.Name));
				}
			}

			break;
		}


		default:
		{
			// The message is used as the format argument when present. REQ_JOIN calls this method
			// with no data and lands here.
			if (data != null && String.IsNullOrEmpty(data._Message) == false)
			{
				returnString = UIMgr.GetString(format, data._Message);
			}
			else
			{
				returnString = UIMgr.GetString(format);
			}
			
			break;
		}
		}

		return returnString;
	}

	bool IsNoGrade(ChatGuildKind kind)
	{
		//필요 없는 종류
		// 1. 길컨 서베이 요청(가입신청 메제지)
		// 2. 길드 승급 관련 메세지 출력시 계급에 대한 부분
		
		return (kind == ChatGuildKind.REQ_JOIN || 
				kind == ChatGuildKind.LV_UP);
	}

	/// <summary>
	/// Returns empty for REQ_JOIN and LV_UP. A given grade maps to its localized name. For NONE,
	/// the local player's own guild rank is used: master, elder, or else member.
	/// </summary>
	string GetGradeText(ChatGuildKind kind, GuildMemberGrade grade = GuildMemberGrade.NONE)
	{
		if (IsNoGrade(kind))
		{
			return String.Empty;
		}

		if (grade != GuildMemberGrade.NONE)
		{
			string gradeFormat = string.Format("MSG_GUILD_GRADE_{0}", grade.ToString().ToUpper());
			return UIMgr.GetString(gradeFormat);
		}

		GuildMgr guildMgr = GameMgr.Guild;

		//길드마스터
		if (guildMgr.IsGuildMaster())
		{
			return UIMgr.GetString("MSG_GUILD_GRADE_MASTER");
		}
		//or 장로 인가
		else if (guildMgr.IsGuildElder())
		{
			return UIMgr.GetString("MSG_GUILD_GRADE_ELDER");
		}
		//or main 아니면 일반 멤버
		else
		{
			return UIMgr.GetString("MSG_GUILD_GRADE_MEMBER");
		}
	}


	//길드 수락 버튼 핸들러
	public void Callback_GuildJoinAllowBtnClicked()
	{
		GameMgr.UI.OpenWaitIndicator();
		// Uses the PcNo stored by the REQ_JOIN branch. true accepts the application and false
		// rejects it. The wait indicator opens before the request is sent.
		GameMgr.Network.SendGuildJoinQResponse(2, m_PcNo, true);
	}

	//길드 거절 버튼 핸들러
	public void Callback_GuildJoinRejectBtnClicked()
	{
		GameMgr.UI.OpenWaitIndicator();
		GameMgr.Network.SendGuildJoinQResponse(2, m_PcNo, false);
	}

	/// <summary>
	/// Returns when the Friendly switch is off. If the popup is already registered with the UI
	/// manager, its target is set before the request is sent.
	/// </summary>
	public void Callback_GuildJoinBattleBtnClicked()
	{
		if(GameMgr.GameOption.CheckContentsSwitch(ContentsSwitchType.Friendly) == false)
		{
			return;
		}

		var popup = GameMgr.UI.Get("UIFriendlyBattlePopup") as FriendlyBattlePopupUI;
		if(popup != null)
		{
			popup.SetTargetID(m_ChatData._PcNo);
		}

		GameMgr.UI.OpenWaitIndicator();
		GameMgr.Network.SendGuildBattleFriendlyChatInfo(ServerType.GUILD, m_ChatData._PcNo);
	}

	/// <summary>
	/// When the donation is for this row's requester, cost is added to udi._Curr, changing the
	/// caller's object, and the bar is redrawn. On other players' rows the thank-you appears once
	/// donateCnt reaches 5 or nothing remains. For example, max 10, current 8 and cost 2 leave 0
	/// remaining.
	/// </summary>
	public void UpdateSupportArea(long dataPcNo, long reqPcNo, byte cost, int donateCnt, UnitDonateInfo udi)
	{
		long myPcNo = GameMgr.PcOwn.PcNo;
			
		if (dataPcNo == reqPcNo)
		{
			udi._Curr += cost;
			UpdateSupportProgressBar(udi._Curr, udi._Max);
		}
			

		if (myPcNo != dataPcNo)
		{
			int max = udi._Max;
			int curr = udi._Curr;
			int subNum = max - curr;

			if (donateCnt >= 5 || subNum <= 0)
			{
				UpdateSupportAreaMessage(UIMgr.GetString("MSG_GUILDSUPPORT_POPUP_THANKYOU"));
			}
				
		}
	}

	/// <summary>
	/// The fill is a float ratio, e.g. 3 of 12 gives 0.25. The count label shows the same pair as a
	/// fraction.
	/// </summary>
	public void UpdateSupportProgressBar(byte cur, byte max)
	{
		m_SupportProgress.fillAmount =  (float)cur / (float)max;
		m_SupportProgressCount.text = UIMgr.MakeFraction(cur, max);
	}

	/// <summary>
	/// Hides the support button but keeps its area and label visible, so the message takes the
	/// button's place.
	/// </summary>
	public void UpdateSupportAreaMessage(string msg)
	{
		m_SupportButtonArea.SetActive(true);
		m_SupportButton.SetActive(false);
		m_SupportButtonLabel.gameObject.SetActive(true);
		m_SupportButtonLabel.text = msg;
	}

	/// <summary>
	/// Looks up the table row by the sum of TID and level. max and curr are ReqWorker times the
	/// allowed and actual donor counts, cast to byte. For example, ReqWorker 2 and 5 donors give
	/// 10.
	/// </summary>
	public void UpdateReqWorker(bool isMe, UniqueCreatureInfo ucInfo)
	{
		TableObjectLvStatData tableObjLvStatData = GameMgr.TableObjectLvStat.Get(ucInfo._TID + ucInfo._Lv);

		byte max  = (byte)(tableObjLvStatData.ReqWorker * ucInfo._MaxDonatePcCnt);
		byte curr = (byte)(tableObjLvStatData.ReqWorker * ucInfo._DonatePcCnt);

		UpdateSupportProgressBar(curr,max);

		if (isMe == false)
		{
			bool isSupport = false;
			long pcNo = GameMgr.PcOwn.PcNo;

			// Searches the donor list for the local player. If found, a thank-you is shown;
			// otherwise the support button is shown.
			for (int i = 0; i < ucInfo._DonatePcNo.Length; i++)
			{
				if (pcNo == ucInfo._DonatePcNo[i])
				{
					isSupport = true;
					break;
				}
			}


			if (isSupport == true)
			{
				UpdateSupportAreaMessage(UIMgr.GetString("MSG_GUILDSUPPORT_POPUP_THANKYOU"));
			}
			else
			{
				m_SupportButtonArea.SetActive(true);
				m_SupportButton.SetActive(true);
				m_SupportButtonLabel.gameObject.SetActive(true);
				m_SupportButtonLabel.text = UIMgr.GetString("&(COMMON_SUPPORT)");
			}
		}
	}
}
