using UnityEngine;

public class AttendanceUI : WrapUIBase
{
	[SerializeField] private AttendanceUISlot[] m_DaySlot = null;
	[SerializeField] private UIButton m_GetButton = null;
	[SerializeField] private UILabel m_LimitDate = null;

	private GMToolAttendanceEventBase m_EventData;

	public enum Step
	{
		Login,		//처음에 로그인 데이터 받아 처리 하는 단계
		Normal
	}
	public Step m_NowStep = Step.Login;
	
	private bool m_bRecived;

	public int m_CurrDay { get; private set; }

	public void Awake()
	{
		Init("UIAttendance", false);
	}

	public void SetData(GMToolAttendanceEventBase eventData, GMToolAttendanceEventReward[] rewardDataArray, int curday, bool bReceived)
	{
		m_EventData = eventData;
		string startDate = TimeUtil.FileTimeToDateTimeUtc(m_EventData._StartDate).Date.ToString("yyyyMMdd");
		string endDate = TimeUtil.FileTimeToDateTimeUtc(m_EventData._EndDate).Date.ToString("yyyyMMdd");
		m_LimitDate.text = string.Format(UIMgr.GetString("&(UI_EVENTATTENDANCE_PERIOD)"), startDate, endDate);
		
		m_CurrDay = curday;
		
		//받은 보상에 따른 UI 설정 1, 2, 3, 4, 5, 6,7
		//8 일차 부터는 받을수 있는 보상은 7일차 리스트 중의 하나
		for (int i = 0; i < m_DaySlot.Length; i++)
		{
			m_DaySlot[i].SetData(rewardDataArray[i]);
		}
		//받은 보상에 따른 UI 설정
		SetRecived(bReceived);
	}

	public override bool Open(params object[] param)
	{
		if (m_EventData == null)
			return false;
		
		// Parameters are not forwarded; SetData must have been called before, otherwise Open
		// fails.
		if(base.Open() == false)
			return false;

		//이벤트 출석 처음 받게 될때 소리
		if (!GameMgr.PcOwn.m_IsOpendSevenAttendance)
			GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.Attendance, 0.1f);
		
		GameMgr.PcOwn.m_IsOpendSevenAttendance = true;
		
		return true;
	}

	public void SetRecived(bool bRecived)
	{
		m_bRecived = bRecived;
		
		//당일 받지 않았으면
		if (m_bRecived == false)
		{
			m_GetButton.isEnabled = true;
			m_GetButton.SetState(UIButtonColor.State.Normal, true);
		}
		//당일 받았으면
		else
		{
			m_GetButton.isEnabled = false;
			m_GetButton.SetState(UIButtonColor.State.Disabled, true);
		}
		
		//받은 보상에 따른 UI 설정
		for (int i = 0; i < m_DaySlot.Length; i++)
		{
			// When today's reward is not claimed yet the last claimed day is one before the
			// current day.
			int nowDay = m_CurrDay;
			if (m_bRecived == false)
				nowDay--;

			m_DaySlot[i].SetTodayState(m_CurrDay, nowDay);
		}
	}
	
	// (서버에서 받은 데이터 && 리워드 데이터) 이 모두 설정이 완료되었다면 자동으로 창이 열려야 하기 때문에 처음의 데이터가 처리되었는지 확인 하기 위한 함수
	public bool HaveLoginData()
	{
		if (m_NowStep == Step.Login)
		{
			if (m_EventData == null)
				return false;
			else
				return true;
		}
		else
		{
			return false;
		}
	}
	
	public void Callback_Close()
	{
		Close();
	}

	public void Callback_GetItem()
	{
		//보상을 받지 않았다.Send Req
		if (m_bRecived == false)
		{
			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
			GameMgr.Network.SendPcAttendanceEventReward(ServerType.Platform);
		}
	}
}
