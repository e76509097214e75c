/*
 * Runs the replay screen: it shows the mode title and remaining time, sets playback speed and
 * pause through Time.timeScale, and offers replay, close and report actions. Open resets speed and
 * pause, fills the header, then clears ReportedName, so a name must be set before each Open.
 * ApplyTimeScale is the one place that writes the speed, its label and the pause icons, and the
 * pause, speed and end handlers all go through it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleReplayUI : WrapUIBase {
	private GameObject	m_GoPlaying;
	private GameObject	m_GoEnd;

	private GameObject	m_ReportBtn;
	public string ReportedName { get; set; }	// 차단 리스트에서 넘어온 경우에는 이름을 다르게 한다(모드명이 출력되지 않음)

	private UILabel		m_ModeName;
	private UILabel		m_TimeLabel;
	private UILabel		m_MagnificationLabel;

	private GameObject	m_PauseMark;
	private GameObject	m_ResumeMark;

	private GlobalType.Magnification	m_eTimescaleMag					= GlobalType.Magnification.Level1;
	private GlobalType.Magnification	m_eReservedTimescaleMag			= GlobalType.Magnification.Level1;// 순간 멈춤이 끝나고 돌아갈 배속 (정지 상태에서는 배속 버튼 누르면 바로 바꾸지 않고 저장되어있다가 순간멈춤이 끝나면 그때 바꿔줌)
	private bool				m_Paused						= false;


	void Awake() {
		Init("UIBattleReplay");

		m_GoPlaying = m_Transform.Find("Playing").gameObject;
		m_GoEnd = m_Transform.Find("End").gameObject;
		m_ReportBtn = m_Transform.Find("ReportButton").gameObject;

		m_ModeName = m_Transform.Find("Playing/Top/ModeLabel").GetComponent<UILabel>();
		m_TimeLabel = m_Transform.Find("Playing/Top/Time").GetComponent<UILabel>();

		m_MagnificationLabel = m_Transform.Find("Playing/FastButton/MagnificationLabel").GetComponent<UILabel>();

		m_PauseMark = m_Transform.Find("Playing/PauseButton/Pause").gameObject;
		m_ResumeMark = m_Transform.Find("Playing/PauseButton/Resume").gameObject;
	}

	public override void InitData() {
		base.InitData();

		MuteUIOpenCloseSound(true);
	}

	// 남은 시간 갱신
	void Update() {
		// Counts down to the replay length, and the formatter gets one extra second, so a remain
		// of 0.4 is passed as 1.4. Nothing is written once battle time passes replay time.
		float remain = GameMgr.Battle.m_fBattleReplayTime - GameMgr.Battle.m_fBattleTime;
		if (remain >= 0.0f) {
			m_TimeLabel.text = UIMgr.SecToTimeText(remain + 1.0f);
		}

		GameMgr.ProcGame.m_BattleUI.UpdateSkillTimer();
	}

	public override bool Open(params object[] param) {
		if (!base.Open(param)) return false;

		Time.timeScale						= 1.0f;
		// Pause is cleared before ApplyTimeScale, or it would store Level1 as reserved and keep
		// the clock at zero.
		m_Paused							= false;
		ApplyTimeScale(GlobalType.Magnification.Level1);

		HideEndReplayUI();

		SetReplayInfo();

		// This is cleared after SetReplayInfo has read it, so a name given for one opening does
		// not carry into the next.
		ReportedName						= string.Empty;
		return true;
	}

	public override bool Close() {
		if (!base.Close()) return false;

		Time.timeScale						= 1.0f;
		m_eTimescaleMag						= GlobalType.Magnification.Level1;

		return true;
	}

	#region UI
	private void SetReplayInfo() {
		// The report button shows only in clan wars where the player's own number matches the
		// defender's target number.
		UtilGameObject.SetActive(m_ReportBtn, GameMgr.PcOwn.PcNo.Equals(GameMgr.PcOwn.m_Defender._TargetNo) && GameMgr.ProcGame.m_eBattleType == BattleType.ClanWar);

		if (ReportedName != null && ReportedName != string.Empty)
			m_ModeName.text = ReportedName;
		else
			m_ModeName.text = UIMgr.GetString(string.Format("&(UI_BATTLE_TITLE_TYPE{0})", (int)GameMgr.ProcGame.m_eBattleType));
	}

	public void ShowEndReplayUI() {
		ApplyTimeScale(GlobalType.Magnification.Level1);

		m_GoEnd.SetActive(true);
		m_GoPlaying.SetActive(false);
	}

	private void HideEndReplayUI() {
		m_GoEnd.SetActive(false);
		m_GoPlaying.SetActive(true);
	}

	private void ApplyTimeScale(GlobalType.Magnification eTimescaleMag = GlobalType.Magnification.Level1) {
		// Nothing is applied until the base marks the window initialized.
		if (!m_bInit) return;

		m_eTimescaleMag = eTimescaleMag;

		// While paused, the clock stays at zero and the chosen speed is kept as reserved. For
		// example, pause at Level2, press speed to pick Level3, and resuming then runs at Level3.
		if (m_Paused) {
			m_eReservedTimescaleMag = m_eTimescaleMag;
			Time.timeScale = 0.0f;
		} else {
			Time.timeScale = (int)m_eTimescaleMag;
		}

		m_MagnificationLabel.text = UIMgr.GetString("MSGV_COMMON_MAGNIFICATION", (int)m_eTimescaleMag);

		UtilGameObject.SetActive(m_PauseMark, !m_Paused);
		UtilGameObject.SetActive(m_ResumeMark, m_Paused);
	}
	#endregion

	#region CallBack
	public void Callback_Close() {
		GameMgr.Battle.m_eState				= BattleMgr.BattleState.End;
		// The coroutine runs on ProcGame, so it does not depend on this window, which closes right
		// after.
		GameMgr.ProcGame.StartCoroutine(GameMgr.ProcGame.EndReplayBattle());

		Close();
	}

	public void Callback_ClickReplay() {
		// The current run's creatures, timers and effects are cleared before the server is asked
		// to replay the same type, target and key.
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);
		if (GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Replay) {
			GameMgr.Battle.RemoveAllReplayCreatures();
		} else if (GameMgr.ProcGame.m_eBattleType == BattleType.Defence) {
			GameMgr.Battle.RemoveAllDefenceCreatures();
		}

		GameMgr.ProcGame.m_BattleUI.ClearSkillTimer();
		GameMgr.Effect.ClearEffect();

		GameMgr.ProcGame.ResetPcOther();

		GameMgr.ProcGame.SendBattleReplay(GameMgr.ProcGame.m_eBattleType, GameMgr.ProcGame.m_uBattleTargetID, GameMgr.ProcGame.m_uBattleInfoKey);

		HideEndReplayUI();
	}

	public void Callback_ClickPlayPause() {//Paused -> Playing -> Paused -> Repeat
		m_Paused = !m_Paused;

		// Pausing passes the current speed so it is stored as reserved, and resuming restores that
		// reserved speed.
		ApplyTimeScale(m_Paused ? m_eTimescaleMag : m_eReservedTimescaleMag);
	}

	public void Callback_ClickMagnification() {
		// This cycles Level1 to Level2 to Level3 and back to Level1.
		switch (m_eTimescaleMag) {
		case GlobalType.Magnification.Level1: ApplyTimeScale(GlobalType.Magnification.Level2); break;
		case GlobalType.Magnification.Level2: ApplyTimeScale(GlobalType.Magnification.Level3); break;
		case GlobalType.Magnification.Level3: ApplyTimeScale(GlobalType.Magnification.Level1); break;
		}
	}

	public void Callback_ClickReportBtn() {
		BattleLibraryUI _ui = GameMgr.UI.Get("UIBattleLibrary") as BattleLibraryUI;
		// A report already sent from the library window blocks a second one.
		if (_ui != null && _ui.m_Reported) {
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_BATTLE_REPORT_DUPLICATE)"));
			return;
		}

		MessageBox.Param param = new MessageBox.InputParam("&(UI_BATTLE_REPORT_TITLE)", "&(UI_BATTLE_REPORT_CHECK)", null, string.Empty, 16);
		param += new MessageBox.ButtonInfo(MsgCB_ReportHackOK, string.Empty, null, true);
		GameMgr.Message.MessageBoxUI(param);
	}

	private void MsgCB_ReportHackOK(Dictionary<MessageMgr.ParamType, object[]> _param = null) {
		string reason = string.Empty;

		object[] obj;
		// The reason is the text of the UILabel in the first Override entry; without one, an empty
		// reason is sent.
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Override, out obj) && obj[0] != null) {
			reason = (obj[0] as UILabel).text;
		}

		GameMgr.Network.SendBattleReportHack((int)ReportType.Replay, GameMgr.PcOwn.PcNo, GameMgr.ProcGame.m_uBattleInfoKey, reason);

		// 차단 리스트에서 호출한 경우에는 UIBattleLibrary가 존재하지 않음
		BattleLibraryUI ui = GameMgr.UI.Get("UIBattleLibrary") as BattleLibraryUI;
		if (ui != null) {
			ui.m_Reported = true;
		}
	}
	#endregion
}
