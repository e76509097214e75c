/*
 * A 28-day attendance board. Open builds one cell per day from cloned templates, using the
 * attendance and mail tables. The table then repositions its cells, and OnFinishedReposition
 * places a large stamp on the current day. The stamp animates only on the first view. Close
 * destroys the cells, marks attendance as seen, and can open the seven-day attendance UI.
 */
using UnityEngine;
using System		;
using System.Collections.Generic;

using StoveMiniJSON;


public class EventAttendanceUI : WrapUIBase
{
	UITable				m_Table;
	GameObject			m_ItemTemplate;
	GameObject			m_ItemSpecialTemplate;

	UILabel				m_NotifyMailMsg;

	GameObject			m_Stamp;
	TweenScale			m_StampTweener;

	void	Awake()
	{
		Init("UIEventAttendance");

		Transform trAttendance = base.transform.Find("ScreenArea");

		Transform trFrame = trAttendance.Find("Frame");

		m_Table = trFrame.Find("Table").GetComponent<UITable>();
		m_ItemTemplate = trFrame.Find("Item").gameObject;
		m_ItemSpecialTemplate = trFrame.Find("ItemSpecial").gameObject;

		m_Stamp = trFrame.Find("StampAnimation").gameObject;

		m_StampTweener = m_Stamp.GetComponent<TweenScale>();
		m_StampTweener.SetOnFinished(Callback_StampAnimationFinished);

		m_NotifyMailMsg = trAttendance.Find("NotifyFrame/Label").GetComponent<UILabel>();

	}

	public override bool Open(params object[] param)
	{
		// The stored attendance count is both the current day number and the number of days
		// already stamped.
		int attendanceCount = (int)GameMgr.PcOwn.m_AttendanceCnt;

		TableAttendanceData attendanceData = GameMgr.TableAttendance.Get(GameMgr.PcOwn.m_AttendanceCnt);
		// If there is no attendance row for the current count, the board does not open.
		if (attendanceData == null)
			return false;

		if (base.Open(param) == false)
			return false;


		//==================================================================
		TableMailData totalRewardMail = GameMgr.TableMail.Get(attendanceData.MailTID);
		// The notice text is built from the current day's reward mail: its product type and kind
		// give the reward name, and ProductValue gives the amount.
		ShopProductType rewardType = (ShopProductType)totalRewardMail.ProductType;
		uint kind = totalRewardMail.ProductKind;

		string rewardName = GetRewardName(rewardType, kind);
		m_NotifyMailMsg.text = UIMgr.GetString("MSG_EVENTATTENDANCE_SENDMAIL", attendanceCount, rewardName, totalRewardMail.ProductValue);


		//==================================================================
		{
			// Every seventh day, that is days 7, 14, 21 and 28, is cloned from the special
			// template.
			for (int day = 0 ; day < 28 ; ++day)
			{
				int rewardDay = day + 1;

				GameObject item = null;
				// 7일차 이후에 출석체크는 하고있지만.. 7일 간격 보상은 따로 없음...
				// 어떤 게 표시되어야 할 지 애매해서 우선 다른 템플릿으로 표시하는 것으로 구분해놨습니다...
				if (rewardDay % 7 == 0)
					item = GameObject.Instantiate(m_ItemSpecialTemplate) as GameObject;
				else
					item = GameObject.Instantiate(m_ItemTemplate) as GameObject;

				// Reuses the same variables for each day's own attendance row and reward mail.
				attendanceData = GameMgr.TableAttendance.Get((uint)rewardDay);
				totalRewardMail = GameMgr.TableMail.Get(attendanceData.MailTID);
				rewardType = (ShopProductType)totalRewardMail.ProductType;
				kind = totalRewardMail.ProductKind;

				// set info
				string dayText = rewardDay.ToString();

				item.SetActive(true);
				item.name = "Day " + dayText;

				// Each clone is parented under the table and its local transform is reset, so only
				// the table's repositioning decides where it ends up.
				item.transform.parent = m_Table.transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localScale = Vector3.one;
				item.transform.localRotation = Quaternion.identity;

				UILabel day_number = item.transform.Find("Number").GetComponent<UILabel>();
				day_number.text = dayText;

				UILabel amount = item.transform.Find("Amount").GetComponent<UILabel>();
				amount.text = UIMgr.MakeCommaNum(totalRewardMail.ProductValue);

				UISprite sprReward = item.transform.Find("Reward").GetComponent<UISprite>();
				GameMgr.Icon.SetIcon(sprReward, GetIconKind(rewardType,kind));


				// The condition is true for rewardDay <= attendanceCount. For a count of 3, days 1
				// to 3 show their own small stamp.
				if (rewardDay - attendanceCount - 1 < 0)
				{
					GameObject stamp = item.transform.Find("Stamp").gameObject;
					stamp.SetActive(true);
				}
			}

			// The repositioning runs later; OnFinishedReposition needs the final cell positions to
			// place the big stamp.
			m_Table.repositionNow = true;
			m_Table.onReposition = OnFinishedReposition;
		}


		return true;
	}

	private void OnFinishedReposition()
	{
		int currentDay = (int)GameMgr.PcOwn.m_AttendanceCnt;

		List<Transform> childList = m_Table.GetChildList();
		// Day N is taken as child N-1 of the table's child list.
		Transform checkedNode = childList[currentDay-1];

		m_Stamp.SetActive(true);

		Vector3 pos = checkedNode.localPosition;
		Transform stampTr = checkedNode.Find("Stamp");
		// The big stamp is placed at the cell's position, raised by the y offset of that cell's
		// own Stamp child.
		pos.y += stampTr.localPosition.y;
		m_Stamp.transform.localPosition = pos;

		// The tween plays only while m_IsCheckedAttendance is false. Close sets it to true, so
		// later openings show the stamp without animation.
		if (GameMgr.PcOwn.m_IsCheckedAttendance == false)
		{
			m_StampTweener.PlayForward();
		}
		else
		{
			// Disable the script
			m_StampTweener.enabled = false;
		}
	}

	public override void	InitData()
	{
		base.InitData();
	}

	public override bool	Close()
	{
		if (base.Close() == false)
			return false;

		// Destroys the cells so that the next Open builds a new set of 28 instead of adding more.
		DeleteAllItems();

		GameMgr.PcOwn.m_IsCheckedAttendance = true;

		AttendanceUI attendance = GameMgr.UI.Get("UIAttendance") as AttendanceUI;

		// The seven-day attendance UI opens only when it exists, has not been opened yet, and has
		// login data.
		if ((attendance != null) && (GameMgr.PcOwn.m_IsOpendSevenAttendance == false) && (attendance.HaveLoginData() == true))
		{
			attendance.Open();
		}

		return true;
	}

	private void DeleteAllItems()
	{
		if (m_Table == null)
			return;

		List<Transform> childList = m_Table.GetChildList();

		for (int i = 0; i < childList.Count; i++)
		{
			// Destroy takes effect at the end of the frame, so the children are still in the table
			// until then.
			UnityEngine.Object.Destroy(childList[i].gameObject);
		}
	}


	IconResourceKind GetIconKind(ShopProductType rewardType, uint kind)
	{
		// Reward types that are not handled below return Max.
		IconResourceKind iconKind = IconResourceKind.Max;
		if (rewardType == ShopProductType.Cash)
		{
			iconKind = (IconResourceKind)kind;
		}
		else if (rewardType == ShopProductType.Money)
		{
			// Money and QuestMoney kinds are offsets from a base icon: Money kind 0 maps to Gold,
			// and QuestMoney kind 0 maps to RunestoneRed.
			iconKind = (IconResourceKind)((uint)IconResourceKind.Gold + kind);
		}
		else if (rewardType == ShopProductType.QuestMoney)
		{
			iconKind = (IconResourceKind)((uint)IconResourceKind.RunestoneRed + kind);
		}
		else if (rewardType == ShopProductType.BattleStonePiece)
		{
			iconKind = IconResourceKind.BattleStone;
		}
		else if (rewardType == ShopProductType.Exp)
		{
			iconKind = IconResourceKind.Exp;
		}

		return iconKind;
	}

	string GetRewardName(ShopProductType rewardType, uint kind)
	{
		string rewardName = String.Empty;
		if (rewardType == ShopProductType.Cash)
		{
			IconResourceKind iconKind = (IconResourceKind)kind;
			// Uses the same mapping as GetIconKind and builds the string key from the uppercased
			// enum name; Gold, for example, gives "&(UI_MONEYNAME_GOLD)". Types that are not
			// handled return an empty string.
			rewardName = UIMgr.GetString("&(UI_CASHNAME_" + iconKind.ToString().ToUpper() + ")");
		}
		else if (rewardType == ShopProductType.Money)
		{
			IconResourceKind iconKind = (IconResourceKind)((uint)IconResourceKind.Gold + kind);
			rewardName = UIMgr.GetString("&(UI_MONEYNAME_" + iconKind.ToString().ToUpper() + ")");
		}
		else if (rewardType == ShopProductType.QuestMoney)
		{
			IconResourceKind iconKind = (IconResourceKind)((uint)IconResourceKind.RunestoneRed + kind);
			rewardName = UIMgr.GetString("&(UI_RUNENAME_" + iconKind.ToString().ToUpper() + ")");
		}
		else if (rewardType == ShopProductType.BattleStonePiece)
		{
			rewardName = UIMgr.GetString("&(UI_BATTLESTONENAME)");
		}
		else if (rewardType == ShopProductType.Exp)
		{
			rewardName = UIMgr.GetString("&(UI_STAT_EXP)");
		}

		return rewardName;
	}


	#region Callback
	public void	Callback_Close()
	{
		Close();
	}

	public void Callback_StampAnimationFinished()
	{
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Stamp, 0.1f);
	}

	#endregion
}
