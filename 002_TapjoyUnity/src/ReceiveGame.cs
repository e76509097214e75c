/*
 * Decodes server packets for a game client and applies them to its managers and UI. Each public
 * static method taking a TcpSession and a PacketReader is a handler: it reads its fields in wire
 * order from packet._Reader, then updates GameMgr state, opens or refreshes windows, or sends
 * follow-up requests through GameMgr.Network. The Read* helpers decode records and nest inside
 * each other; a battle target, for example, holds hero, guild and buff records. Every read order
 * must therefore match the server's byte layout exactly. Strings arrive as fixed-width UTF-16
 * fields decoded by GetStringPacket, times as FILETIME halves read by ReadFileTime, and error
 * codes become names through GetError and the shared m_Error table.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SuperSocket.ClientEngine;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Holds only static handlers and record readers and is never instantiated. The two static fields
/// are shared by every handler. Several records use fixed-length arrays that are read in full
/// whatever their count field says, so the packet offsets stay constant.
/// </summary>
public class ReceiveGame {
	/// <summary>
	/// Error-name table behind GetError. Handlers compare the names it returns, such as
	/// "eErrShop_TimeOver", with string literals rather than checking numeric codes.
	/// </summary>
	public static Error m_Error = new Error ();
	/// <summary>
	/// Optional display callback that Nak and ShopBuy call with the failing TR and the error code.
	/// While it is null, those errors go nowhere beyond the per-TR handling in Nak.
	/// </summary>
	public static OnNakDiaplay m_onDiaplay = null;

	/// <summary>
	/// Signature of m_onDiaplay: the TR number the error refers to and the server's numeric error
	/// code, passed unchanged.
	/// </summary>
	public delegate void OnNakDiaplay (ushort tr, uint sysNo);

	public enum NakType {
		Message      = 0,
		MessageBox   = 1,
		MessageOnlyLog = 2,
	}

	public enum NakMessageBoxOnOK {

		None			= 0,
		GameQuit		= 1,
		CloseAllUI		= 2,
		GoToAppstore	= 3,
	}

	/// <summary>
	/// Reads an account record: authority, sex and age bytes, five 200-byte SNS ID strings (up to
	/// 100 UTF-16 units each), the publisher byte and a 32-bit cash value, 1,008 bytes in all.
	/// _SNSIDs is written by index without being allocated here, so AccountInfo must already hold
	/// at least five slots.
	/// </summary>
	static AccountInfo ReadAccountInfo (PacketReader packet)
	{
		AccountInfo account = new AccountInfo ();

		account._AccountAuth                 = packet._Reader.ReadByte ();
		account._Sex                 		 = packet._Reader.ReadByte ();
		account._Age                         = packet._Reader.ReadByte ();

		for (byte i = 0; i < 5; i ++)
		{
			account._SNSIDs [i] = GetStringPacket (packet._Reader.ReadBytes (200));
		}

		account._Publisher                 = packet._Reader.ReadByte ();

		account._AccountCash               = packet._Reader.ReadUInt32 ();

		return account;
	}

	/// <summary>
	/// 계정 로그인
	/// </summary>
	public static bool AccountLogin (TcpSession session, PacketReader packet)
	{
		// Every field is read before the result code is inspected, so the authority, cash, SNS
		// IDs, contents options, remaining time and reason below are stored even when the login is
		// refused.
		AccountInfo account = ReadAccountInfo (packet);

		bool bIsReconnect = packet._Reader.ReadBoolean ();
		byte connectType = packet._Reader.ReadByte ();

		GameMgr.Instance.m_AccountAuth = account._AccountAuth;
		GameMgr.Instance.m_AccountCash = account._AccountCash;

		// Clone gives InGameOption its own array, so later writes such as AccountSNSLogin's update
		// by index do not reach back into the AccountInfo record.
		GameMgr.InGameOption.m_Accounts = (string[])account._SNSIDs.Clone ();
		// Exactly 400 four-byte floats (1,600 bytes) fill the contents option table. The packet
		// carries no count, so the table must have at least 400 entries and the server must always
		// send all of them.
		for (int i = 0; i < 400; ++i)
			GameMgr.GameOption.m_aContentsOptionValue[i] = packet._Reader.ReadSingle();

		uint result = packet._Reader.ReadUInt32 ();

		GameMgr.Instance.m_AccountRemainTime = packet._Reader.ReadUInt32 ();
		GameMgr.Instance.AccountReason = GetStringPacket (packet._Reader.ReadBytes (200));

		// Result values other than the three handled cases fall through the switch with no further
		// action; the true return only reports that the packet was consumed.
		LoginResult eResult = (LoginResult)result;
		switch (eResult)
		{
		// Success and ReadyForDelete both send a contents switch request to the Auth server before
		// their own step; Blocked only shows its box.
		case LoginResult.Success:
			GameMgr.Network.SendContentsSwitch (ServerType.Auth);
			GameMgr.Proc.AccountLogin (bIsReconnect, connectType);
			break;

		case LoginResult.ReadyForDelete:
			GameMgr.Network.SendContentsSwitch (ServerType.Auth);
			GameMgr.Proc.ShowReadyForDeleteMsgBox (connectType);
			break;

		case LoginResult.Blocked:
			GameMgr.Proc.ShowBlockedMsgBox (connectType);
			break;
		}

		return true;
	}

	/// <summary>
	/// 계정의 종족 선택시 PC 닉네임 세팅
	/// </summary>
	public static bool PcNameSet (TcpSession session, PacketReader packet)
	{

		return true;
	}

	/// <summary>
	/// 게임 계정을 플레이할 종족을 선택
	/// </summary>
	public static bool AccountPlayRaceSelect (TcpSession session, PacketReader packet)
	{
		// State 0 means the selection went through and only stops the battle timer. Any other
		// value is an error code resolved by name, and remainTimeSec is used only in the
		// base-under-attack case.
		byte selectType = packet._Reader.ReadByte ();
		uint state  = packet._Reader.ReadUInt32 ();
		uint remainTimeSec = packet._Reader.ReadUInt32 ();

		if (state == 0) {
			GameMgr.Proc.KillBattleTimer ();
			return true;
		}

		// Every other error shows its localized text and re-requests the PC list, whose reply is
		// handled by PcList.
		string error = GetError (state);
		if (error.Equals ("eErrBattle_BaseUnderAttack")) {
			GameMgr.Proc.ShowWaitBattleMsgBox (selectType, remainTimeSec);
		} else {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetStringError (error));
			GameMgr.Network.SendPcList (2);
		}

		return true;
	}

	/// <summary>
	/// 종족 중복 선택 확인
	/// </summary>
	/// 
	public static bool AccountAgreement (TcpSession session, PacketReader packet)
	{
		// Ignores the packet body and acts on the race cached in m_TempProcInfo. Values of 4 or
		// more fall back to requesting the PC list; smaller values are resent as a race selection
		// with the same leading argument 2 used by the other senders in this class.
		byte race = GameMgr.Proc.m_TempProcInfo.m_CachedRaceType;

		if (race >= 4) {
			GameMgr.Network.SendPcList (2);
			return true;
		}

		GameMgr.Network.SendAccountPlayRaceSelect (2, race, false);
		return true;
	}

	/// <summary>
	/// 계정에 SNS연결
	/// </summary>
	public static bool AccountSNSLogin (TcpSession session, PacketReader packet)
	{
		// The SNS ID is stored at index bType before nResult is checked, so the linked account is
		// recorded whether or not a re-login follows.
		uint nResult = packet._Reader.ReadUInt32 ();
		byte bType = packet._Reader.ReadByte ();
		string sSnsID = GetStringPacket (packet._Reader.ReadBytes (200));

		GameMgr.InGameOption.m_Accounts[(int)bType] = sSnsID;

		// Result 1 restarts the session from another device. The flag set here makes PcTotalInfo
		// load through LoadFromOtherDevice and then clear it. ClearGame runs before the fresh
		// account login request, so the earlier game state is gone when the new login reply
		// arrives.
		if (nResult == 1) {
			GameMgr.Auth.m_LoadFromOtherDevice = true;

			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);

			GameMgr.Instance.ClearGame();
			GameMgr.Network.SendAccountLogin(2,
				(byte)PublisherType.Basic,
				GameMgr.Connection.m_GameID,
				Localization.language);
		}

		return true;
	}

	/// <summary>
	/// 패킷 : 계정에 SNS연결되어 있는지 확인
	/// </summary>
	public static bool AccountSNSCheck (TcpSession session, PacketReader packet)
	{
		uint nResult = packet._Reader.ReadUInt32 ();
		byte bType = packet._Reader.ReadByte ();

		return true;
	}

	/// <summary>
	/// Achievement record: table ID, step byte and 64-bit progress, 13 bytes. AchieveInfoAll and
	/// AchieveUpdate both use it.
	/// </summary>
	static AchieveInfo ReadAchieveInfo (PacketReader packet)
	{
		AchieveInfo achieveInfo = new AchieveInfo ();

		achieveInfo._TID		= packet._Reader.ReadUInt32 ();
		achieveInfo._Step		= packet._Reader.ReadByte ();
		achieveInfo._Progress	= packet._Reader.ReadUInt64 ();

		return achieveInfo;
	}

	/// <summary>
	/// Daily-quest record laid out like the achievement record, with a completion flag in place of
	/// the step byte.
	/// </summary>
	static DailyQuestInfo ReadDailyQuestInfo (PacketReader packet)
	{
		DailyQuestInfo dailyQuestInfo = new DailyQuestInfo ();

		dailyQuestInfo._TID			= packet._Reader.ReadUInt32 ();
		dailyQuestInfo._IsComplete	= packet._Reader.ReadBoolean ();
		dailyQuestInfo._Progress	= packet._Reader.ReadUInt64 ();

		return dailyQuestInfo;
	}

	public static bool AchieveInfoAll (TcpSession session, PacketReader packet)
	{
		// The map is emptied first, so achievements missing from this full list disappear from the
		// client. The count is a byte, which caps the list at 255 entries.
		GameMgr.PcOwn.m_AchieveMap.Clear ();

		byte achieveCnt = packet._Reader.ReadByte ();

		AchieveInfo[] accomplishInfos = new AchieveInfo[achieveCnt];

		for (byte i = 0; i < achieveCnt; i ++) {
			accomplishInfos [i] = ReadAchieveInfo (packet);

			// Entries are keyed by table ID into the map cleared above, and the array only stages
			// each record before insertion.
			GameMgr.PcOwn.m_AchieveMap.Add (accomplishInfos [i]._TID, accomplishInfos [i]);
		}

		// Completion flags and the main-screen popup are recomputed once, after the whole list is
		// in place, not once per entry.
		GameMgr.PcOwn.RefreshAchieveComplete ();
		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup ();

		return true;
	}

	public static bool AchieveUpdate (TcpSession session, PacketReader packet)
	{
		AchieveInfo achieveInfo = ReadAchieveInfo (packet);

		// Insert or replace by table ID, so an update for an achievement the client has not seen
		// yet is added rather than dropped.
		if (GameMgr.PcOwn.m_AchieveMap.ContainsKey (achieveInfo._TID)) {
			GameMgr.PcOwn.m_AchieveMap [achieveInfo._TID] = achieveInfo;
		} else {
			GameMgr.PcOwn.m_AchieveMap.Add (achieveInfo._TID, achieveInfo);
		}

		GameMgr.PcOwn.RefreshAchieveComplete ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		// The achievement window is refreshed only when it exists and is active in the hierarchy.
		// The map is updated either way.
		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.UpdateAchieveList ();
		}

		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup ();

		return true;
	}

	public static bool AchieveComplete (TcpSession session, PacketReader packet)
	{
		// Only the completed table ID is on the wire. A visible achievement window handles the
		// result, and the wait indicator is closed in every case.
		uint achieveTID = packet._Reader.ReadUInt32 ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.RecvAchieveComplete (achieveTID);
		}
		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	public static bool DailyQuestAll (TcpSession session, PacketReader packet)
	{
		// The reset countdown comes before the list. The list then replaces the whole daily-quest
		// map, the same way AchieveInfoAll replaces achievements.
		GameMgr.PcOwn.m_uDailyResetRemainTime = packet._Reader.ReadUInt32 ();


		GameMgr.PcOwn.m_DailyQuestMap.Clear ();

		byte achieveCnt = packet._Reader.ReadByte ();

		DailyQuestInfo[] accomplishInfos = new DailyQuestInfo[achieveCnt];

		for (byte i = 0; i < achieveCnt; i ++) {
			accomplishInfos [i] = ReadDailyQuestInfo (packet);

			GameMgr.PcOwn.m_DailyQuestMap.Add (accomplishInfos [i]._TID, accomplishInfos [i]);
		}

		// As with achievements, completion is recomputed after the full list is loaded, then the
		// open window and the main-screen popup are refreshed.
		GameMgr.PcOwn.RefreshDailyComplete ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.UpdateDailyQuestList ();
		}

		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup ();

		return true;
	}

	public static bool DailyQuestUpdate (TcpSession session, PacketReader packet)
	{
		// Insert or replace by table ID, mirroring AchieveUpdate for daily quests.
		DailyQuestInfo dailyQuestInfo = ReadDailyQuestInfo (packet);

		if (GameMgr.PcOwn.m_DailyQuestMap.ContainsKey (dailyQuestInfo._TID)) {
			GameMgr.PcOwn.m_DailyQuestMap [dailyQuestInfo._TID] = dailyQuestInfo;
		} else {
			GameMgr.PcOwn.m_DailyQuestMap.Add (dailyQuestInfo._TID, dailyQuestInfo);
		}


		GameMgr.PcOwn.RefreshDailyComplete ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.UpdateDailyQuestList ();
		}

		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup ();

		return true;
	}

	public static bool DailyQuestComplete (TcpSession session, PacketReader packet)
	{
		// A completed daily quest goes to the same RecvAchieveComplete call used for achievements,
		// keyed only by its table ID.
		uint achieveTID = packet._Reader.ReadUInt32 ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.RecvAchieveComplete (achieveTID);
		}
		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	public static bool DailyQuestReset (TcpSession session, PacketReader packet)
	{
		// Returns false before reading anything when the game process or either PC manager is
		// missing, which leaves this packet's countdown unread.
		if (GameMgr.ProcGame == null || GameMgr.Pc == null || GameMgr.PcOwn == null)
		{
			return false;
		}

		GameMgr.PcOwn.m_uDailyResetRemainTime = packet._Reader.ReadUInt32 ();

		// The reset empties the map without supplying a new list, and InitDailyQuestUI rebuilds
		// the open window from that empty state.
		GameMgr.PcOwn.m_DailyQuestMap.Clear ();

		GameMgr.PcOwn.RefreshDailyComplete ();

		AchieveUI achieveUI = GameMgr.UI.Get("UIAchieve") as AchieveUI;

		if (achieveUI && achieveUI.gameObject.activeInHierarchy) {
			achieveUI.InitDailyQuestUI ();
		}

		GameMgr.ProcGame.m_MainUI.RefreshAchievePopup ();

		return true;
	}


	/// <summary>
	/// Battle object record: table ID, level, structure ID and count, 9 bytes. ReadBattleEvent
	/// embeds one, and ReadBattleObjectEx extends it.
	/// </summary>
	public static BattleObject ReadBattleObject(PacketReader packet)
	{
		BattleObject battleObject = new BattleObject ();

		battleObject._Tid			= packet._Reader.ReadUInt32 ();
		battleObject._Lv			= packet._Reader.ReadByte ();
		battleObject._StructureID	= packet._Reader.ReadUInt16 ();
		battleObject._Cnt			= packet._Reader.ReadUInt16 ();

		return battleObject;
	}

	/// <summary>
	/// Reads the base record first and copies it in with CopyMember, then appends the dead count.
	/// The extended record is 11 bytes, with the base fields first.
	/// </summary>
	public static BattleObjectEx ReadBattleObjectEx(PacketReader packet)
	{
		BattleObject battleObject = ReadBattleObject (packet);

		BattleObjectEx battleObjectEx = new BattleObjectEx ();
		battleObjectEx.CopyMember (battleObject);

		battleObjectEx._DeadCnt		= packet._Reader.ReadUInt16 ();

		return battleObjectEx;
	}

	/// <summary>
	/// Buff block: guild buff ID, a global UpgradeBase of 151 bytes, the PC buff count and always
	/// 30 PcBuffInfo slots of 25 bytes, 906 bytes in all. Slots beyond _PcBuffCnt are still read so
	/// the field after the block starts at the right offset. _PcBuffInfo must already have 30
	/// slots.
	/// </summary>
	public static BattleBuff ReadBattleBuff(PacketReader packet)
	{
		BattleBuff buff = new BattleBuff ();

		buff._GuildBuffTid	= packet._Reader.ReadUInt32 ();
		buff._GlobalBuff	= ReadUpgradeBase (packet);
		buff._PcBuffCnt		= packet._Reader.ReadByte ();

		for (int i = 0; i < 30; ++i) {
			buff._PcBuffInfo [i] = ReadPcBuffInfo (packet);
		}

		return buff;
	}

	/// <summary>
	/// Per-target buff summary: 64-bit target number, count byte and always 30 five-byte small buff
	/// slots, 159 bytes whatever the count says.
	/// </summary>
	public static BattleTagetBuff ReadBattleTargetBuff(PacketReader packet)
	{
		BattleTagetBuff targetBuff = new BattleTagetBuff ();

		targetBuff._TargetNo	= packet._Reader.ReadInt64 ();
		targetBuff._PcBuffCnt	= packet._Reader.ReadByte ();

		for (int i = 0; i < 30; ++i) {
			targetBuff._PcBuffInfo [i] = ReadPcBuffSmallInfo (packet);
		}

		return targetBuff;
	}
	/// <summary>
	/// Opponent record shared by search, scouting, ready, replay and result packets: a 34-byte
	/// name, three 22-byte defence heroes, guild info of 52 bytes, a 906-byte BattleBuff and three
	/// 64-bit rewards, 1,106 bytes in all. _DefenceHero is allocated here, but _RewardMoney must
	/// already exist in the BattleTarget.
	/// </summary>
	public static BattleTarget ReadBattleTarget(PacketReader packet)
	{
		BattleTarget target = new BattleTarget ();

		target._TargetNo		= packet._Reader.ReadInt64 ();
		target._TargetPcNm		= GetStringPacket (packet._Reader.ReadBytes (34));
		target._MapTid			= packet._Reader.ReadUInt32 ();
		target._Race			= packet._Reader.ReadByte ();
		target._Lv				= packet._Reader.ReadByte ();
		target._MainHero		= packet._Reader.ReadUInt32 ();

		target._DefenceHero		= new HeroInfo[3];
		for (int i = 0; i < 3; ++i) {
			target._DefenceHero [i] = ReadHeroInfo (packet);
		}

		// Trophy, rank and guild follow the heroes; reordering these reads would shift the
		// embedded buff block and every field after it.
		target._TargetTrophy	= packet._Reader.ReadInt32 ();
		target._Rank			= packet._Reader.ReadByte ();
		target._Guild			= ReadGuildInfo (packet);
		target._Buff			= ReadBattleBuff (packet);
		target._Result			= packet._Reader.ReadByte ();

		for (int i = 0; i < 3; ++i) {
			target._RewardMoney [i] = packet._Reader.ReadUInt64 ();
		}

		return target;
	}

	/// <summary>
	/// Battle outcome: key, full target record, both trophy results, rewards, timing, revenge
	/// result and next relay ID. Then comes a byte count of ObjectEx entries, so at most 255
	/// objects, each 11 bytes.
	/// </summary>
	public static BattleResultInfo ReadBattleResultInfo(PacketReader packet)
	{
		BattleResultInfo result = new BattleResultInfo ();

		result._InfoKey			= packet._Reader.ReadUInt64 ();
		result._Target			= ReadBattleTarget (packet);
		result._ResultAtkTrophy	= packet._Reader.ReadInt32 ();
		result._ResultDefTrophy	= packet._Reader.ReadInt32 ();
		result._RewardInfo		= ReadRewardInfo (packet);
		result._ElapsedTimeSec	= packet._Reader.ReadUInt32 ();
		result._RunTimeSec		= packet._Reader.ReadUInt32 ();
		result._RevengeResult	= packet._Reader.ReadByte ();
		result._NextRelayTid	= packet._Reader.ReadUInt32 ();
		result._ObjectCnt		= packet._Reader.ReadByte ();

		result._Object			= new BattleObjectEx[result._ObjectCnt];
		for (int i = 0; i < result._ObjectCnt; ++i) {
			result._Object [i] = ReadBattleObjectEx (packet);
		}

		return result;
	}

	/// <summary>
	/// 체험 스테이지 점령 지역
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleOccupation ReadBattleOccupationInfo(PacketReader packet)
	{
		// Occupation region record, 27 bytes. BattleOccupationInfoAll compares _State with
		// BattleOccupationState.Occupation to count held regions.
		BattleOccupation occupation = new BattleOccupation ();

		occupation._Tid						= packet._Reader.ReadUInt32 ();
		occupation._State					= packet._Reader.ReadByte ();
		occupation._InvasionTid				= packet._Reader.ReadUInt32 ();
		occupation._CollectElapsedTimeSec	= packet._Reader.ReadUInt32 ();
		occupation._InvadeRemainTimeSec		= packet._Reader.ReadUInt32 ();
		occupation._CollectType				= packet._Reader.ReadByte ();
		occupation._CollectKind				= packet._Reader.ReadByte ();
		occupation._CollectValue			= packet._Reader.ReadUInt64 ();

		return occupation;
	}

	/// <summary>
	/// 체험 스테이지 점령 돌발 이벤트
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleRival ReadBattleRival(PacketReader packet)
	{
		// Rival event record: table ID, seconds until it opens and an already-cleared flag.
		BattleRival rival = new BattleRival ();

		rival._Tid					= packet._Reader.ReadUInt32 ();
		rival._OpenRemainTimeSec	= packet._Reader.ReadUInt32 ();
		rival._IsAleadyClear		= packet._Reader.ReadBoolean ();

		return rival;
	}

	/// <summary>
	/// 전투 기록
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleHistoryInfo ReadBattleHistoryInfo(PacketReader packet)
	{
		// Battle history row with a FILETIME start time and a 34-byte opponent name. The guild
		// share list reuses the same record.
		BattleHistoryInfo history = new BattleHistoryInfo ();

		history._InfoKey	= packet._Reader.ReadUInt64 ();
		history._StartTime	= ReadFileTime (packet);
		history._Type		= packet._Reader.ReadByte ();
		history._Result		= packet._Reader.ReadByte ();
		history._No			= packet._Reader.ReadInt64 ();
		history._Nm			= GetStringPacket (packet._Reader.ReadBytes (34));
		history._Race		= packet._Reader.ReadByte ();
		history._Lv			= packet._Reader.ReadByte ();
		history._Trophy		= packet._Reader.ReadInt32 ();
		history._Rank		= packet._Reader.ReadByte ();
		history._HeroTid	= packet._Reader.ReadUInt32 ();

		return history;
	}

	/// <summary>
	/// Replay event of 29 bytes: key, type, elapsed time, X and Z positions, the embedded 9-byte
	/// battle object, and two index bytes.
	/// </summary>
	public static BattleEvent ReadBattleEvent(PacketReader packet) 
	{
		BattleEvent battleEvent = new BattleEvent ();

		battleEvent._Key			= packet._Reader.ReadUInt16 ();
		// The type arrives as a 32-bit int, but only its low byte reaches BattleEventType; for
		// example 0x00000105 becomes 5.
		battleEvent._Type			= (BattleEventType)(byte)packet._Reader.ReadInt32 ();
		battleEvent._TimeGoes		= packet._Reader.ReadUInt32 ();
		battleEvent._PosX			= packet._Reader.ReadSingle ();
		battleEvent._PosZ			= packet._Reader.ReadSingle ();
		battleEvent._ResultObject	= ReadBattleObject (packet);
		battleEvent._Index			= packet._Reader.ReadByte ();
		battleEvent._GroupIndex		= packet._Reader.ReadByte ();

		return battleEvent;
	}

	/// <summary>
	/// Replay payload. Eight 9-byte guild tower units and 512 events of 29 bytes (14,848 bytes) are
	/// always read, whatever _GuildTwUnitCnt and _EventCnt say. Structures use their own 16-bit
	/// count, so only the structure list varies in length.
	/// </summary>
	public static BattleReplay ReadBattleReplay(PacketReader packet)
	{
		BattleReplay replay = new BattleReplay ();

		replay._InfoKey			= packet._Reader.ReadUInt64 ();
		replay._Type			= packet._Reader.ReadByte ();
		replay._AtkNo			= packet._Reader.ReadInt64 ();
		replay._Target			= ReadBattleTarget (packet);
		replay._RandSeed		= packet._Reader.ReadInt32 ();
		replay._RunTimeSec		= packet._Reader.ReadUInt32 ();
		replay._Buff			= ReadBattleBuff (packet);
		replay._GuildTwUnitCnt	= packet._Reader.ReadByte ();

		replay._GuildTwUnit		= new GuildTowerUnit[8];
		for (int i = 0; i < 8; ++i) {
			replay._GuildTwUnit [i] = ReadGuildTowerUnit (packet);
		}

		replay._EventCnt		= packet._Reader.ReadUInt32 ();

		replay._aEvent			= new BattleEvent[512];
		for (int i = 0; i < 512; ++i) {
			replay._aEvent [i] = ReadBattleEvent (packet);
		}

		replay._StructureCnt	= packet._Reader.ReadUInt16 ();

		replay._aStructure		= new StructureInfo[replay._StructureCnt];
		for (int i = 0; i < replay._StructureCnt; ++i) {
			replay._aStructure [i] = ReadStructureInfo (packet);
		}

		return replay;
	}

	/// <summary>
	/// 전투중 돌발 이벤트 정보
	/// </summary>
	/// <param name="packet"></param>
	/// <returns></returns>
	public static BattleIntrusionEvent ReadBattleIntrusionEvent(PacketReader packet)
	{
		// Intrusion event record, 14 bytes. BattleOccupationEvent drops entries whose
		// _EndRemainSec, _Tid or _OccupationTid is zero.
		BattleIntrusionEvent intrusionEvent = new BattleIntrusionEvent ();

		intrusionEvent._Tid				= packet._Reader.ReadUInt32 ();
		intrusionEvent._Lv				= packet._Reader.ReadByte ();
		intrusionEvent._OccupationTid	= packet._Reader.ReadUInt32 ();
		intrusionEvent._EndRemainSec	= packet._Reader.ReadUInt32 ();
		intrusionEvent._TryCnt			= packet._Reader.ReadByte ();

		return intrusionEvent;
	}

	/// <summary>
	/// 단일레이드 정보
	/// </summary>
	/// <returns>The single raid.</returns>
	/// <param name="packet">Packet.</param>
	public static BattleSingleRaid ReadBattleSingleRaid(PacketReader packet)
	{
		// Single-raid record, 23 bytes: table ID, state, boss HP, try count, destroyed and placed
		// counts, and a float destroy rate.
		BattleSingleRaid singleRaid = new BattleSingleRaid ();

		singleRaid._Tid				= packet._Reader.ReadUInt32 ();
		singleRaid._State			= packet._Reader.ReadByte ();
		singleRaid._BossHP			= packet._Reader.ReadInt32 ();
		singleRaid._TryCnt			= packet._Reader.ReadUInt16 ();
		singleRaid._DestroyedCnt	= packet._Reader.ReadUInt32 ();
		singleRaid._PlacedCnt		= packet._Reader.ReadUInt32 ();
		singleRaid._DestroyRate		= packet._Reader.ReadSingle ();

		return singleRaid;
	}

	/// <summary>
	/// 파괴된 적 유닛, 건물
	/// </summary>
	/// <returns>The battle single raid.</returns>
	/// <param name="packet">Packet.</param>
	public static BattleDamageObject ReadBattleDamageObject(PacketReader packet)
	{
		// Damaged object record, 8 bytes: type, kind, 16-bit ID and signed HP.
		BattleDamageObject damageObject = new BattleDamageObject ();

		damageObject._Type	= packet._Reader.ReadByte ();
		damageObject._Kind	= packet._Reader.ReadByte ();
		damageObject._ID	= packet._Reader.ReadUInt16 ();
		damageObject._HP	= packet._Reader.ReadInt32 ();

		return damageObject;
	}


	/// <summary>
	/// 릴레이스테이지 정보
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleRelay ReadBattleRelay(PacketReader packet)
	{
		// Relay record: always three stage table IDs, followed by the count of cleared stages.
		BattleRelay relay = new BattleRelay ();

		relay._Tid = new uint[3];
		for (int i = 0; i < 3; ++i) {
			relay._Tid [i] = packet._Reader.ReadUInt32 ();
		}

		relay._ClearStageCnt = packet._Reader.ReadByte ();

		return relay;
	}

	/// <summary>
	/// 계단 정보[계단형 보스]
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleStair ReadBattleStair(PacketReader packet)
	{
		// Stair record: table ID, current level and maximum level.
		BattleStair stair = new BattleStair ();

		stair._Tid		= packet._Reader.ReadUInt32 ();
		stair._Lv		= packet._Reader.ReadByte ();
		stair._MaxLv	= packet._Reader.ReadByte ();

		return stair;
	}
	/// <summary>
	/// 유물 [거대 유물]
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static BattleAncient ReadBattleAncient(PacketReader packet)
	{
		// Ancient record: table ID and a 32-bit reward rate.
		BattleAncient ancient = new BattleAncient ();

		ancient._Tid		= packet._Reader.ReadUInt32 ();
		ancient._RewardRate	= packet._Reader.ReadUInt32 ();

		return ancient;
	}

	/// <summary>
	/// 전투 정보 해쉬코드
	/// </summary>
	/// <returns>The hash code.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleHashCode(TcpSession session, PacketReader packet)
	{
		// The hash arrives in a 512-byte field, up to 256 UTF-16 units. BattleEnd sets it back to
		// null after each battle.
		GameMgr.Battle.BattleHashCode = GetStringPacket (packet._Reader.ReadBytes (512));
		return true;
	}

	/// <summary>
	/// 복수전 타겟 목록
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleTargetList(TcpSession session, PacketReader packet)
	{
		// The revenge target list is always seven records of 1,106 bytes. The MyRevenge refresh
		// flag is set before the list is handed to SetBattleTargetInfoList.
		BattleTarget[] _BattleTarget = new BattleTarget[7];

		for (byte i = 0; i < 7; ++i)
		{
			_BattleTarget[i] = ReadBattleTarget (packet);
		}

		GameMgr.PcOwn.m_bRefreshBattle [(int)BattleType.MyRevenge] = true;
		GameMgr.PcOwn.SetBattleTargetInfoList (_BattleTarget);

		return true;
	}

	/// <summary>
	/// 적군 찾기
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleSearchTarget(TcpSession session, PacketReader packet)
	{

		// Type 1 keeps the earlier m_fBattleSearchRecvTime; any other type stamps it with the
		// current AfterLoginTime. BattleSearchInfo resets the same field to 0.
		byte type = packet._Reader.ReadByte ();

		GameMgr.PcOwn.m_uBattleSearchRemainTime		= packet._Reader.ReadUInt32 ();
		GameMgr.PcOwn.m_uBattleCashSearchPrice		= packet._Reader.ReadUInt32 ();

		if (type != 1) {
			GameMgr.PcOwn.m_fBattleSearchRecvTime		= GameMgr.ProcGame.AfterLoginTime;
		}

		// Always seven targets, like BattleTargetList, so no count precedes them.
		BattleTarget[] _BattleTarget = new BattleTarget[7];

		for (byte i = 0; i < 7; ++i)
		{
			_BattleTarget[i] = ReadBattleTarget (packet);
		}

		GameMgr.PcOwn.SetBattleTargetInfoList (_BattleTarget);

		GameMgr.Sound.PlaySoundUI (SoundMgr.SoundUIKind.PVPReflesh);


		BattleVersusUI battleVersusUI = GameMgr.UI.Get ("UIBattleVersus") as BattleVersusUI;
		// The versus window rebuilds its list only while it is open, through a coroutine started
		// on that window.
		if (battleVersusUI && battleVersusUI.IsOpen ()) {
			battleVersusUI.StartCoroutine (battleVersusUI.SetVersusTargetList (true));
		}

		GameMgr.Indicator.SendIndicator (	IndicatorType.Versus,
			(byte)3,
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 타겟 버프 정보 리스트
	/// </summary>
	/// <param name="packet"></param>
	public static bool BattleTargetListBuff(TcpSession session, PacketReader packet)
	{
		// Always seven buff summaries, one per search target, in the same order as the target
		// list.
		BattleTagetBuff[] targetBuff = new BattleTagetBuff[7];

		for (byte i = 0; i < 7; ++i)
		{
			targetBuff[i] = ReadBattleTargetBuff (packet);
		}

		GameMgr.PcOwn.SetBattlePVPBuffList (targetBuff);
		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 다승 보상 패킷 (선택 상자)
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattlePvPReward(TcpSession session, PacketReader packet)
	{
		// Reward box of one type byte and an 88-byte RewardInfo. The versus window shows it
		// through a coroutine only while it is open.
		RewardBoxInfo reward = ReadRewardBoxInfo (packet);

		BattleVersusUI vUI = GameMgr.UI.Get ("UIBattleVersus") as BattleVersusUI;

		if (vUI && vUI.IsOpen ()) {
			vUI.StartCoroutine (vUI.CoSetPerfectWinReward (reward));
		}

		GameMgr.Indicator.SendIndicator (IndicatorType.Versus, (byte)4,
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 상대 정찰
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleScoutTarget(TcpSession session, PacketReader packet)
	{
		// Reads the whole scouting packet before checking _MapTid, so a target with map 0 is
		// discarded only after every field has been consumed.
		BattleTarget _Target = ReadBattleTarget (packet);
		int nExpLossRatioForLosing = packet._Reader.ReadInt32 ();
		int nExpPlusRatioForWinning = packet._Reader.ReadInt32 ();

		// 리웨드 값
		RewardInfo reward = ReadRewardInfo (packet);

		// 적군 버프 정보
		BattleBuff targetsBuff = ReadBattleBuff (packet);

		// The tower-unit count byte is read, but the array always holds eight units because eight
		// are always on the wire.
		byte byGuildTowerUnitCnt = packet._Reader.ReadByte ();
		GuildTowerUnit[] arrGuildTowerUnit = new GuildTowerUnit[8];
		for (uint I = 0; I < 8; ++I) {
			arrGuildTowerUnit [I] = ReadGuildTowerUnit (packet);
		}
			
		ushort structureCnt = packet._Reader.ReadUInt16 ();
		StructureInfo[] structuresInfos = new StructureInfo[structureCnt];
		List<StructureInfo> targetsInfo = new List<StructureInfo>();

		for (ushort i = 0; i < structureCnt; i ++) {
			structuresInfos [i] = ReadStructureInfo (packet);

			// Structures with no table entry, or whose table Option has flag 8 set by
			// BitMask.IsSet, are left out of the list given to CreatePcOther; structuresInfos
			// still keeps all of them.
			TableObjectData  structureTable = GameMgr.TableObject.Get (structuresInfos [i]._TID);

			if (structureTable != null) {
				if (!BitMask.IsSet ((int)structureTable.Option, 8)) {
					
					targetsInfo.Add (structuresInfos [i]);
				}
			}
		}

		// Map 0 ends the handler without closing the wait indicator, building the opponent or
		// starting the scouting coroutine.
		if (_Target._MapTid == 0)
			return true;

		PcBaseInfo pcBaseInfo = new PcBaseInfo ();

		pcBaseInfo._LV			= _Target._Lv;
		pcBaseInfo._Race		= _Target._Race;

		pcBaseInfo._Rank		= _Target._Rank;

		pcBaseInfo._PcNo		= _Target._TargetNo;
		pcBaseInfo._Name		= _Target._TargetPcNm;
		pcBaseInfo._MainHeroTID	= _Target._MainHero;
		pcBaseInfo._Race = _Target._Race;

		// CreatePcOther gets the filtered structures and the buff embedded in the target record.
		// SetBattleInfos then adds the rewards and both experience ratios, and the guild army is
		// copied into a new list.
		GameMgr.Pc.CreatePcOther (pcBaseInfo, null, targetsInfo.ToArray (), _Target._Buff);
		GameMgr.PcOther.SetBattleInfos (_Target, reward, nExpLossRatioForLosing, nExpPlusRatioForWinning);
		GameMgr.PcOther.BattleTargetGuildArmy = new List<GuildTowerUnit>(arrGuildTowerUnit);
		GameMgr.UI.CloseWaitIndicator ();

		// m_uTargetMapTID is set before RecvStartScouting starts, and BattleEnd later reports this
		// same value in the win indicator.
		GameMgr.ProcGame.m_uTargetMapTID = _Target._MapTid;
		GameMgr.ProcGame.StartCoroutine (GameMgr.ProcGame.RecvStartScouting ());

		GameMgr.Sound.PlayBGM (GameMgr.Sound.GetBGMName (SoundMgr.BGMName.Scout), 0.5f);

		return true;
	}

	/// <summary>
	/// 상대 정찰 완료
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleScoutEnd(TcpSession session, PacketReader packet)
	{

		// No payload; the wait indicator closes and the game process moves to the next scouting
		// step.
		GameMgr.UI.CloseWaitIndicator ();

		GameMgr.ProcGame.NextScouting ();
		return true;
	}


	/// <summary>
	/// 마을 방문
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleVisit(TcpSession session, PacketReader packet)
	{
		// A village visit reuses the scouting flow with only the target and structures on the
		// wire. SetBattleInfos receives a null reward and zero ratios, and no background music
		// change is made.
		BattleTarget _Target = ReadBattleTarget (packet);

		ushort structureCnt = packet._Reader.ReadUInt16 ();
		StructureInfo[] structuresInfos = new StructureInfo[structureCnt];
		List<StructureInfo> targetsInfo = new List<StructureInfo>();

		for (ushort i = 0; i < structureCnt; i ++) {
			structuresInfos [i] = ReadStructureInfo (packet);

			TableObjectData  structureTable = GameMgr.TableObject.Get (structuresInfos [i]._TID);

			if (structureTable != null) {
				if (!BitMask.IsSet ((int)structureTable.Option, 8)) {

					targetsInfo.Add (structuresInfos [i]);
				}
			}
		}

		if (_Target._MapTid == 0)
			return true;

		PcBaseInfo pcBaseInfo = new PcBaseInfo ();

		pcBaseInfo._LV			= _Target._Lv;
		pcBaseInfo._Race		= _Target._Race;

		pcBaseInfo._Rank		= _Target._Rank;

		pcBaseInfo._PcNo		= _Target._TargetNo;
		pcBaseInfo._Name		= _Target._TargetPcNm;
		pcBaseInfo._MainHeroTID	= _Target._MainHero;
		pcBaseInfo._Race = _Target._Race;

		GameMgr.Pc.CreatePcOther (pcBaseInfo, null, targetsInfo.ToArray (), _Target._Buff);
		GameMgr.PcOther.SetBattleInfos (_Target, null, 0, 0);
		GameMgr.UI.CloseWaitIndicator ();
	
		GameMgr.ProcGame.m_uTargetMapTID = _Target._MapTid;
		GameMgr.ProcGame.StartCoroutine (GameMgr.ProcGame.RecvStartScouting ());

		return true;
	}

	/// <summary>
	/// 전투 준비
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleReady(TcpSession session, PacketReader packet)
	{
		// The type byte comes first but becomes m_eBattleType only after the map check passes.
		byte type = packet._Reader.ReadByte();

		BattleTarget _Target = ReadBattleTarget (packet);

		// pcBaseInfo is filled before the structures are read, because each structure's _MasterID
		// is overwritten with the target's PC number taken from it.
		PcBaseInfo pcBaseInfo = new PcBaseInfo ();

		pcBaseInfo._LV			= _Target._Lv;
		pcBaseInfo._Race		= _Target._Race;

		pcBaseInfo._Rank		= _Target._Rank;

		pcBaseInfo._PcNo		= _Target._TargetNo;
		pcBaseInfo._Name		= _Target._TargetPcNm;
		pcBaseInfo._MainHeroTID	= _Target._MainHero;

		// 비교 유도 경험치
		int nExpLossRatioForLosing	= packet._Reader.ReadInt32 ();
		int nExpPlusRatioForWinning = packet._Reader.ReadInt32 ();

		// 리웨드 값
		RewardInfo reward = ReadRewardInfo (packet);

		// 적군 버프 정보
		BattleBuff targetsBuff = ReadBattleBuff (packet);

		byte byGuildTowerUnitCnt = packet._Reader.ReadByte ();
		GuildTowerUnit[] arrGuildTowerUnit = new GuildTowerUnit[8];
		for (uint I = 0; I < 8; ++I) {
			arrGuildTowerUnit [I] = ReadGuildTowerUnit (packet);
		}

		ushort structureCnt = packet._Reader.ReadUInt16 ();
		StructureInfo[] structuresInfos = new StructureInfo[structureCnt];
		List<StructureInfo> targetsInfo = new List<StructureInfo>();

		for (ushort i = 0; i < structureCnt; i ++) {
			structuresInfos [i] = ReadStructureInfo (packet);

			// The server's own master ID is replaced, so every structure in this battle belongs to
			// the opponent built below.
			structuresInfos [i]._MasterID	= pcBaseInfo._PcNo;

			TableObjectData  structureTable = GameMgr.TableObject.Get (structuresInfos [i]._TID);

			if (structureTable != null) {
				if (!BitMask.IsSet ((int)structureTable.Option, 8)) {

					targetsInfo.Add (structuresInfos [i]);
				}
			}
		}

		// Map 0 returns after the whole packet has been consumed, leaving m_eBattleType and the
		// opponent unchanged.
		if (_Target._MapTid == 0)
			return true;

		GameMgr.ProcGame.m_eBattleType = (BattleType)type;

		// Outside scouting the opponent is created here. While scouting it is not rebuilt, because
		// the scouting handlers in this class already call CreatePcOther; a guild raid only clears
		// its markings.
		if (!GameMgr.ProcGame.m_bIsScouting) {
			GameMgr.Pc.CreatePcOther (pcBaseInfo, null, targetsInfo.ToArray (), _Target._Buff);
		}
		else
		{
			if (GameMgr.ProcGame.m_eBattleType == BattleType.GuildRaid) {
				GameMgr.Guild.DeactiveGuildRaidAllMarking ();
			}
		}

		GameMgr.PcOther.SetBattleInfos (_Target, reward, nExpLossRatioForLosing , nExpPlusRatioForWinning);

		GameMgr.PcOther.BattleTargetGuildArmy = new List<GuildTowerUnit>(arrGuildTowerUnit);

		GameMgr.UI.CloseWaitIndicator ();

		// The target map is stored before RecvBattleReady starts. Both indicators are sent after
		// the coroutine has been started, with the mode name and the player's level.
		GameMgr.ProcGame.m_uTargetMapTID = _Target._MapTid;
		GameMgr.ProcGame.StartCoroutine (GameMgr.ProcGame.RecvBattleReady ());

		GameMgr.Indicator.SendIndicator(IndicatorType.AccountLevel,
			(byte)1,
			GameMgr.ProcGame.m_eBattleType.ToString(),
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);

		GameMgr.Indicator.SendBattleIndicator((BattleType)type, (byte)0, _Target._MapTid); // BattleIndicator

		return true;
	}

	/// <summary>
	/// 전투 시작
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleStart(TcpSession session, PacketReader packet)
	{
		// No payload is read; the start itself is handled by the game process.
		GameMgr.ProcGame.RecvBattleStart ();

		return true;
	}
	
	/// <summary>
	/// 전투 끝
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleEnd(TcpSession session, PacketReader packet)
	{
		// The type byte selects per-mode bookkeeping. Only MyRevenge does any, and the other
		// listed modes and any unlisted mode go straight to the shared steps below.
		byte type = packet._Reader.ReadByte();
		BattleResultInfo result = ReadBattleResultInfo (packet);

		switch((BattleType)type)
		{
		case BattleType.MyRevenge:
			// A target number of -1 skips SetBattleTargetInfo, so the stored revenge entry is left
			// as it was.
			if (result._Target._TargetNo != -1) {
				GameMgr.PcOwn.SetBattleTargetInfo (result._Target, false);
			}

			// 복수전, 승리시 추가 시간
			if (GameMgr.PcOwn.m_uBattleWinRewardRemainTime == 0 && result._Target._Result == (byte)BattleResult.Win) {
				// The win count rises only for a win while m_uBattleWinRewardRemainTime is 0.
				// BattleSearchInfo later overwrites both values from the server.
				GameMgr.PcOwn.m_uBattleWinRewardCount++;
			}
			break;
		case BattleType.OccupationEvent:
			break;
		case BattleType.GuildWar:
			break;
		}

		// Both history refresh flags are cleared, and the hash set by BattleHashCode is dropped
		// before the end coroutine starts.
		GameMgr.PcOwn.m_bRefreshHistoryAtk = false;
		GameMgr.PcOwn.m_bRefreshHistoryDef = false;
		GameMgr.Battle.BattleHashCode      = null;

		GameMgr.Battle.StartCoroutine (GameMgr.Battle.RecvBattleEnd (result));
		GameMgr.UI.CloseWaitIndicator ();

		if (result._Target._Result == (byte)BattleResult.Win)
		{
			// The win indicator reports m_uTargetMapTID, stored by the ready or scouting handlers,
			// since this packet carries no map ID of its own.
			GameMgr.Indicator.SendBattleIndicator((BattleType)type, (byte)1, GameMgr.ProcGame.m_uTargetMapTID); // BattleIndicator
		}

		return true;
	}

	/// <summary>
	/// 전투 이벤트 전송 성공 확인
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleEvent(TcpSession session, PacketReader packet)
	{
		// Confirms one sent replay event by its 16-bit key, the same _Key carried in BattleEvent
		// records.
		ushort Key = packet._Reader.ReadUInt16 ();
		GameMgr.Battle.SuccessToSend (Key);

		return true;
	}
	
	/// <summary>
	/// 전투 기록 목록
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleHistoryList(TcpSession session, PacketReader packet)
	{
		// The refresh flag is passed on with the list to SetBattleHistoryInfo. The count byte
		// allows up to 255 rows.
		bool bRefreshList = packet._Reader.ReadBoolean ();

		byte cnt = packet._Reader.ReadByte ();

		BattleHistoryInfo[] historyInfo = new BattleHistoryInfo[cnt];

		for (byte i = 0; i < cnt; ++i) {
			historyInfo [i] = ReadBattleHistoryInfo (packet);
		}

		GameMgr.PcOwn.SetBattleHistoryInfo (historyInfo, bRefreshList);

		return true;
	}

	/// <summary>
	/// 전투 기록 에러, [기록 공유시, 주인없는 전투 레포트]
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleHistory(TcpSession session, PacketReader packet)
	{
		// Reads a shared report: mode, my PC number, key, both sides as full target records,
		// trophies, rewards, timing, revenge flags, two small buffs, and a byte count of objects.
		byte bType = packet._Reader.ReadByte ();

		long lMyPcNo = packet._Reader.ReadInt64 ();
		ulong nKey = packet._Reader.ReadUInt64 ();

		BattleTarget oAttacker = ReadBattleTarget (packet);
		BattleTarget oDefender = ReadBattleTarget (packet);

		int nResultAtkTrophy = packet._Reader.ReadInt32 ();
		int nResultDefTrophy = packet._Reader.ReadInt32 ();

		RewardInfo oRewardInfo = ReadRewardInfo (packet);

		uint nElapsedTimeSec = packet._Reader.ReadUInt32 ();
		uint nRunTimeSec     = packet._Reader.ReadUInt32 ();
		byte bRevengeResult = packet._Reader.ReadByte ();
		bool bMyRevenge = packet._Reader.ReadBoolean ();
		bool bMyHistroy = packet._Reader.ReadBoolean ();

		PcBuffSmallInfo[] arrBuffInfo = new PcBuffSmallInfo[2];

		for (int i = 0; i < 2; ++i)
			arrBuffInfo [i] = ReadPcBuffSmallInfo (packet);

		byte cnt = packet._Reader.ReadByte ();

		// The local is named Array, so Array.CopyTo below is the instance call on this
		// BattleObjectEx[]. It copies into the _Object array that the new BattleResultInfo must
		// already hold with room for cnt entries.
		BattleObjectEx[] Array = new BattleObjectEx[cnt];

		for (byte i = 0; i < cnt; ++i) {
			Array [i] = ReadBattleObjectEx (packet);
		}

		// The object initializer sets only scalar fields. Objects, rewards and both sides are
		// copied in afterwards with CopyTo and CopyMember.
		GameMgr.PcOwn.m_BattleResultInfo = new BattleResultInfo () {
			_ElapsedTimeSec		= nElapsedTimeSec,
			_InfoKey			= nKey,
			_ObjectCnt			= cnt,
			_ResultAtkTrophy	= nResultAtkTrophy,
			_ResultDefTrophy	= nResultDefTrophy,
			_RevengeResult		= bRevengeResult,
		    _RunTimeSec			= nRunTimeSec,
		};

		Array.CopyTo (GameMgr.PcOwn.m_BattleResultInfo._Object, 0);

		GameMgr.PcOwn.m_BattleResultInfo._RewardInfo.CopyMember (oRewardInfo);


		GameMgr.PcOwn.m_Attacker.CopyMember (oAttacker);
		GameMgr.PcOwn.m_Defender.CopyMember (oDefender);

		// When my PC number equals the attacker's, the report is seen from the attacker's side.
		// Otherwise the defender is the subject, including when the number matches neither side.
		if (lMyPcNo == oAttacker._TargetNo) {
			GameMgr.PcOwn.m_SubjectUser = GameMgr.PcOwn.m_Attacker;
			GameMgr.PcOwn.m_ObjectUser  = GameMgr.PcOwn.m_Defender;
		} else {
			GameMgr.PcOwn.m_SubjectUser = GameMgr.PcOwn.m_Defender;
			GameMgr.PcOwn.m_ObjectUser  = GameMgr.PcOwn.m_Attacker;
		}

	    // The battle library window receives the mode, both flags, my PC number and the two small
	    // buffs as open parameters, in that order.
	    GameMgr.UI.Open ("UIBattleLibrary", new object[] { (BattleType)bType, bMyRevenge, bMyHistroy, lMyPcNo, arrBuffInfo });
		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// [길드] 길드원 보기 공유
	/// </summary>
	/// <returns>The battle history share.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleHistoryShare(TcpSession session, PacketReader packet)
	{
		// Only a flag is raised; the guild manager reloads the shared list on its own terms when
		// it next checks RefreshSharedList.
		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RefreshSharedList = true;
		}
		return true;
	}


	/// <summary>
	/// 체험 스테이지 점령 지역
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleOccupationInfo(TcpSession session, PacketReader packet)
	{
		// A single region update, 27 bytes, handed to the PC manager as is.
		BattleOccupation occupationinfo =  ReadBattleOccupationInfo(packet);

		GameMgr.PcOwn.RecvBattleOccupationInfo (occupationinfo);

		return true;
	}

	/// <summary>
	/// 체험 스테이지 점령 전체 지역
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleOccupationInfoAll(TcpSession session, PacketReader packet)
	{
		// bIdx is passed through to RecvBattleOccupationInfoAll. The 16-bit count allows up to
		// 65,535 regions.
		byte bIdx = packet._Reader.ReadByte ();
		ushort cnt = packet._Reader.ReadUInt16 ();

		BattleOccupation[] occupationinfo = new BattleOccupation[cnt];

		long nOccupationCount = 0;
		for(ushort i = 0; i < cnt; ++i)
		{
			occupationinfo[i] = ReadBattleOccupationInfo(packet);

			// Counts regions already in the Occupation state for the indicator. For example,
			// states Occupation, other, Occupation send 2, appended to parameter string 16.
			if(occupationinfo[i]._State ==(byte)BattleOccupationState.Occupation)
			{
				nOccupationCount += 1;
			}
		}

		GameMgr.PcOwn.RecvBattleOccupationInfoAll (occupationinfo, bIdx);
		GameMgr.UI.CloseWaitIndicator ();

		GameMgr.Indicator.SendIndicator(IndicatorType.Occupation,
			(byte)2,
			IndicatorMgr.s_ParamString [16] + nOccupationCount);
	
		return true;
	}

	/// <summary>
	/// 체험 스테이지 점령 돌발 이벤트
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleOccupationEvent(TcpSession session, PacketReader packet)
	{
		// Always 15 ancient ID slots. Zero slots are skipped, so slots holding three non-zero IDs
		// give a three-element list.
		List<uint> nAncientIDs = new List<uint> ();
		for (byte I = 0; I < 15; ++I) {
			uint nID = packet._Reader.ReadUInt32 ();

			if (nID != 0) {
				nAncientIDs.Add (nID);
			}
		}

		byte cnt = packet._Reader.ReadByte ();

		List<BattleIntrusionEvent> listIntrusionEvents = new List<BattleIntrusionEvent> ();
		BattleIntrusionEvent[] arrIntrusionEvent = new BattleIntrusionEvent[cnt];
		for (byte i = 0; i < cnt; ++i) {
			arrIntrusionEvent[i]	= ReadBattleIntrusionEvent (packet);

			// Entries with a zero _EndRemainSec or a zero _Tid are logged and dropped; a zero
			// _OccupationTid is dropped without a log.
			if (arrIntrusionEvent [i]._EndRemainSec == 0) {
				LogMgr.Error ("Error", "BattleIntrusionEvent._EndRemainSec({0})\n" +
				               "_OccupationTid({1})\n" +
				               "_Tid({2})on BattleOccupationEvent()",
								arrIntrusionEvent [i]._EndRemainSec,
								arrIntrusionEvent [i]._OccupationTid,
								arrIntrusionEvent [i]._Tid);
				continue;
			}

			if(arrIntrusionEvent [i]._Tid == 0) {
				LogMgr.Error ("Error", "BattleIntrusionEvent._OccupationTid({0})\n" +
								"BattleIntrusionEvent._Tid({1})on BattleOccupationEvent()",
								arrIntrusionEvent [i]._OccupationTid,
								arrIntrusionEvent [i]._Tid);
				continue;
			}

			if (arrIntrusionEvent [i]._OccupationTid == 0) {
				continue;
			}
			// With cnt 3 and one entry whose _EndRemainSec is 0, at most two events reach
			// RecvBattleOccupationEventList.
			listIntrusionEvents.Add (arrIntrusionEvent [i]);
		}

		GameMgr.PcOwn.RecvBattleOccupationEventList (listIntrusionEvents, nAncientIDs);
		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	public static bool BattleOccupationInvasion(TcpSession session, PacketReader packet)
	{
		uint nOccupationtableID = packet._Reader.ReadUInt32 ();
		byte invasionResult = packet._Reader.ReadByte ();

		// Without a game process the result is ignored, though both fields have already been
		// consumed.
		if (GameMgr.ProcGame) {
			GameMgr.PcOwn.RecvBattleOccupationInvasion (nOccupationtableID, (BattleOccupationInvadeResult)invasionResult);
		}

		return true;
	}

	public static bool BattleDefenceInfo(TcpSession session, PacketReader packet)
	{
		uint nOccpationTID = packet._Reader.ReadUInt32 ();

		// Opens the defence window for the given occupation table ID and closes the wait
		// indicator.
		GameMgr.UI.Open("UIBattleDefence", new object[] { nOccpationTID });
		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	public static bool BattleDefenceEvent(TcpSession session, PacketReader packet)
	{
		// A single intrusion event becomes the defence info, without the zero-field filtering done
		// in BattleOccupationEvent.
		BattleIntrusionEvent intruEvent = ReadBattleIntrusionEvent (packet);

		GameMgr.PcOwn.SetDefenceInfo (intruEvent);

		return true;
	}

	/// <summary>
	/// 리플레이 관련 패킷
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleReplay(TcpSession session, PacketReader packet)
	{
		// Map 0 returns before the wait indicator is closed, so the indicator stays up in that
		// case.
		BattleReplay battleReplay = ReadBattleReplay (packet);

		if (battleReplay._Target._MapTid == 0) {
			return true;
		}

		GameMgr.UI.CloseWaitIndicator ();

		GameMgr.ProcGame.StartCoroutine (GameMgr.ProcGame.RecvStartBattleReplay (battleReplay));

		return true;
	}

	/// <summary>
	/// 체험 스테이지 점령 보상 획득
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleOccupationCollect(TcpSession session, PacketReader packet)
	{
		// Only the three money amounts and five runes are on the wire; the other RewardInfo fields
		// keep their defaults.
		RewardInfo reward = new RewardInfo ();

		for (int I = 0; I < 3; ++I) {
			reward._Money [I] = packet._Reader.ReadUInt64 ();
		}

		for (int i = 0; i < 5; ++i) {
			reward._Rune[i] = packet._Reader.ReadUInt32 ();
		}

		// The flag goes to EndBattleReward with the Occupation mode.
		bool bGetReward = packet._Reader.ReadBoolean ();

		GameMgr.Gather.EndBattleReward (BattleType.Occupation, reward, bGetReward);

		return true;
	}

	/// <summary>
	/// 단일 레이드 정보
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleSingleRaidInfo(TcpSession session, PacketReader packet)
	{
		// Two leading bytes are consumed before the raid record. The stored record is shown
		// through OpenAndRefresh whenever the event window exists, whether or not it is open.
		byte nFoundData = packet._Reader.ReadByte ();

		byte nBuildSimulation = packet._Reader.ReadByte ();

		GameMgr.PcOwn.BattleSingleRaidInfo = ReadBattleSingleRaid (packet);

        BattleEventUI battleEventUI = GameMgr.UI.Get("UIBattleEvent") as BattleEventUI;
        if (battleEventUI) {
            battleEventUI.OpenAndRefresh(BattleType.SingleRaid);
        }

		return true;
	}

	public static bool BattleDamageObjectSave(TcpSession session, PacketReader packet)
	{

		return true;
	}

	public static bool BattleSingleRaidGiveUp(TcpSession session, PacketReader packet)
	{
		byte nBuildSimulation = packet._Reader.ReadByte ();
		BattleSingleRaid infomation = ReadBattleSingleRaid (packet);

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	/// <summary>
	/// 싱글 레이드 보스 체력 리스트
	/// </summary>
	/// <returns>The single raid boss hp list.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleDamageObjectList(TcpSession session, PacketReader packet)
	{
		// The 16-bit count allows up to 65,535 damaged objects of 8 bytes each.
		ushort cnt = packet._Reader.ReadUInt16 ();

		BattleDamageObject[] damagedObjectList = new BattleDamageObject[cnt];

		for (ushort i = 0; i < cnt; ++i) {
			damagedObjectList [i] = ReadBattleDamageObject (packet);
		}

		GameMgr.PcOwn.SetDamagedTargetObjectList (damagedObjectList);

		return true;
	}

	/// <summary>
	/// 릴레이 상태 정보
	/// </summary>
	/// <returns>The relay information.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleRelayInfo(TcpSession session, PacketReader packet)
	{
		// The stored relay info is shown through the event window's relay page if that window
		// exists.
		GameMgr.PcOwn.BattleRelayInfo = ReadBattleRelay (packet);

        BattleEventUI battleEventUI = GameMgr.UI.Get("UIBattleEvent") as BattleEventUI;
        if (battleEventUI) {
            battleEventUI.OpenAndRefresh(BattleType.Relay);
        }

		return true;
	}

	/// <summary>
	/// 계단형 보스 상태 정보
	/// </summary>
	/// <returns>The stair information.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool BattleStairInfo(TcpSession session, PacketReader packet)
	{
		// Same pattern as the relay handler, for the stair page.
		GameMgr.PcOwn.BattleStairInfo = ReadBattleStair (packet);

        BattleEventUI battleEventUI = GameMgr.UI.Get("UIBattleEvent") as BattleEventUI;
        if (battleEventUI) {
            battleEventUI.OpenAndRefresh(BattleType.Stair);
        }

		return true;
	}

	public static bool BattleSearchInfo(TcpSession session, PacketReader packet)
	{
		// m_fBattleSearchRecvTime is reset to 0 here, and BattleSearchTarget later stamps it with
		// AfterLoginTime for searches of any type other than 1.
		GameMgr.PcOwn.m_fBattleSearchRecvTime		= 0;
		GameMgr.PcOwn.m_uBattleSearchRemainTime		= packet._Reader.ReadUInt32 ();
		GameMgr.PcOwn.m_uBattleCashSearchPrice		= packet._Reader.ReadUInt32 ();
		// These two values are the ones BattleEnd checks and increments for revenge wins, replaced
		// here by the server's figures.
		GameMgr.PcOwn.m_uBattleWinRewardRemainTime	= packet._Reader.ReadUInt32 ();
		GameMgr.PcOwn.m_uBattleWinRewardCount		= packet._Reader.ReadUInt32 ();

		return true;
	}

	/// <summary>
	/// 해킹 전투 리플레이 신고
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static bool BattleReportHack(TcpSession session, PacketReader packet)
	{
		// No payload; a confirmation notice is shown.
		GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("&(UI_BATTLE_REPORT_DONE)"));
		return true;
	}

	public static bool BattleAnceintDifficulty(TcpSession session, PacketReader packet)
	{
        // 0 is sent when the occupation window is closed or missing; otherwise its current ancient
        // event ID is sent.
        byte ancientOccupationTid = 0;

        BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (battleOccupationUI && battleOccupationUI.IsOpen())
        {
            ancientOccupationTid = battleOccupationUI.GetAncientEventTID();
        }

        // The reply is handled by BattleAncientInfo, which may go on to request scouting.
        GameMgr.Network.SendBattleAncientInfo(2, ancientOccupationTid);

		return true;
	}


	public static bool BattleAncientInfo(TcpSession session, PacketReader packet)
	{
		GameMgr.PcOwn.BattleAncientInfo = ReadBattleAncient (packet);

		GameMgr.UI.CloseWaitIndicator ();

		if (GameMgr.PcOwn.BattleAncientInfo != null) { // 전투 시작

			BattleOccupationUI battleOccupationUI = GameMgr.UI.Get ("UIBattleOccupation") as BattleOccupationUI;

			if (battleOccupationUI != null && battleOccupationUI.IsOpen ()) {
				battleOccupationUI.RefreshAncientMap ();

				// The client requests scouting of the ancient occupation straight away only when
				// the ancient window is open, after opening the wait indicator and registering the
				// start/end event.
				if (battleOccupationUI.isOpneAncientWindow) {
					GameMgr.UI.OpenWaitIndicator (WaitIndicatorUI.BGType.None);

					UtilGameUI.AddBattleStartEndEvent ();
					GameMgr.ProcGame.SendBattleScouting (BattleType.AncientOccupation, GameMgr.PcOwn.BattleAncientInfo._Tid, false);

				}
			}
		}

		return true;
	}

	/// <summary>
	/// Cash shop category: table ID, order, type and a 100-byte name.
	/// </summary>
	public static CashShopCategory ReadCashShopCategory (PacketReader packet)
	{
		CashShopCategory categoryInfo = new CashShopCategory ();

		categoryInfo._TID			= packet._Reader.ReadUInt32 ();
		categoryInfo._Order			= packet._Reader.ReadByte ();
		categoryInfo._Type			= packet._Reader.ReadByte ();
		categoryInfo._Name			= GetStringPacket (packet._Reader.ReadBytes (100));

		return categoryInfo;
	}

	/// <summary>
	/// Cash shop item with three 100-byte strings, limits, product fields, sale start and end
	/// FILETIMEs, a 100-byte icon name and the price.
	/// </summary>
	public static CashShopItem ReadCashShopItem (PacketReader packet)
	{
		CashShopItem itemInfo = new CashShopItem ();

		itemInfo._TID				= packet._Reader.ReadUInt32 ();
		itemInfo._Race				= packet._Reader.ReadByte ();
		itemInfo._Name				= GetStringPacket (packet._Reader.ReadBytes (100));
		itemInfo._Desc				= GetStringPacket (packet._Reader.ReadBytes (100));
		itemInfo._Order				= packet._Reader.ReadByte ();
		itemInfo._ID				= GetStringPacket (packet._Reader.ReadBytes (100));
		itemInfo._SellFlag			= packet._Reader.ReadByte ();
		itemInfo._LimitCntType		= packet._Reader.ReadByte ();
		itemInfo._LimitCnt			= packet._Reader.ReadByte ();
		itemInfo._BuyCnt			= packet._Reader.ReadByte ();
		itemInfo._ProductType		= packet._Reader.ReadByte ();
		itemInfo._ProductKind		= packet._Reader.ReadUInt32 ();
		itemInfo._ProductValue		= packet._Reader.ReadUInt32 ();
		itemInfo._SalesStartTime	= ReadFileTime (packet);
		itemInfo._SalesEndTime		= ReadFileTime (packet);
		itemInfo._Icon				= GetStringPacket (packet._Reader.ReadBytes (100));
		itemInfo._Price				= packet._Reader.ReadUInt32 ();

		return itemInfo;
	}

	/// <summary>
	/// 개인 캐시 갱신
	/// </summary>
	public static bool CashUpdate (TcpSession session, PacketReader packet)
	{
		// Both balances replace the stored ones. The barracks, race-skill and GB structures then
		// recheck their upgrade state with CheckUpgradable, each only if it exists.
		uint nAcountCash = packet._Reader.ReadUInt32 ();
		uint nPCCash = packet._Reader.ReadUInt32 ();

		GameMgr.Instance.m_AccountCash = nAcountCash;
		GameMgr.PcOwn.PcCash = nPCCash;

		if (GameMgr.PcOwn.GetBarrackStructure()) {
			GameMgr.PcOwn.GetBarrackStructure().CheckUpgradable();
		}

		if (GameMgr.PcOwn.GetRaceSkillStructure()) {
			GameMgr.PcOwn.GetRaceSkillStructure().CheckUpgradable();
		}

		if (GameMgr.PcOwn.GetGBStructure()) {
			GameMgr.PcOwn.GetGBStructure().CheckUpgradable();
		}


		return true;
	}


	public static bool CashShopCategory (TcpSession session, PacketReader packet)
	{
		// The category count byte caps the list at 255 before it goes to the IAP manager.
		byte categoryCnt = packet._Reader.ReadByte ();

		CashShopCategory[] categoryInfo = new CashShopCategory[categoryCnt];

		for (byte i = 0; i < categoryCnt; ++i) {
			categoryInfo [i] = ReadCashShopCategory (packet);
		}

		GameMgr.IAP.RecvCategory (categoryInfo);

		return true;
	}

	public static bool CashShopInfo (TcpSession session, PacketReader packet)
	{
		// Items arrive for one category ID, and the IAP manager files them under it.
		uint categoryID = packet._Reader.ReadUInt32 ();

		byte itemCnt = packet._Reader.ReadByte ();

		CashShopItem[] itemInfo = new CashShopItem[itemCnt];

		for (byte i = 0; i < itemCnt; ++i) {
			itemInfo [i] = ReadCashShopItem (packet);
		}


		GameMgr.IAP.RecvItemList (categoryID, itemInfo);

		return true;
	}

	public static bool CashShopBuy (TcpSession session, PacketReader packet)
	{
		// uItemCash above 0 opens the reward popup with that gem count; for example 120 shows 120
		// gems.
		uint uCash = packet._Reader.ReadUInt32 ();
		uint uItemCash = packet._Reader.ReadUInt32 ();
		bool bPurchase = packet._Reader.ReadBoolean ();

		// During a restore, the notice, popup and list refresh are skipped. The backup is cleared
		// and the wait indicator closed in both cases.
		if (!GameMgr.IAP.IsRestore)
		{
			if (bPurchase) {
				GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("&(UI_SHOP_PURCHASENOTICE)"));
			}

			if (0 < uItemCash)
			{
                RewardPopupUI.CashShopParam param = new RewardPopupUI.CashShopParam();
                param.m_Kind = IconResourceKind.GemPC;
                param.m_Count = uItemCash;


                GameMgr.UI.Open("UIRewardPopup", new object[] {
                   param
                });
			}
			GameMgr.IAP.RequestItemInfo (GameMgr.IAP.CurrentCategoryIdx);
		}

		GameMgr.IAP.ClearBackup ();

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// Public chat record: a 34-byte name and a 202-byte message of up to 101 UTF-16 units, with
	/// guild info embedded before them.
	/// </summary>
	public static ChatData ReadChatData (PacketReader packet)
	{
		ChatData chatData = new ChatData ();

		chatData._Type				= packet._Reader.ReadByte ();
		chatData._Kind				= packet._Reader.ReadByte ();
		chatData._Language			= packet._Reader.ReadUInt16 ();
		chatData._ElaspedTime		= packet._Reader.ReadUInt32 ();
		chatData._PcNo				= packet._Reader.ReadInt64 ();
		chatData._Trophy			= packet._Reader.ReadInt32 ();
		chatData._Rank				= packet._Reader.ReadByte ();
		chatData._GuildInfo			= ReadGuildInfo (packet);
		chatData._Name				= GetStringPacket (packet._Reader.ReadBytes (34));
		chatData._Message			= GetStringPacket (packet._Reader.ReadBytes (202));

		return chatData;
	}

	/// <summary>
	/// Guild chat record. _Type is set locally rather than read, and the payload after the name is
	/// a 202-byte union whose layout is chosen by _Kind.
	/// </summary>
	public static ChatData ReadChatGuildData (PacketReader packet)
	{
		ChatData chatData = new ChatData ();

		chatData._Type = (byte)ChatType.Guild;
		chatData._Kind = packet._Reader.ReadByte();
		chatData._Grade = packet._Reader.ReadByte();
		chatData._Language = packet._Reader.ReadUInt16();
		chatData._ElaspedTime = packet._Reader.ReadUInt32();
		chatData._PcNo = packet._Reader.ReadInt64();
		chatData._Trophy = packet._Reader.ReadInt32();
		chatData._Rank = packet._Reader.ReadByte();
		chatData._Name = GetStringPacket (packet._Reader.ReadBytes (34));

		// Donate layout: two count bytes, 15 eight-byte PC numbers, a 70-byte message and 10
		// skipped bytes, 202 in all.
		if (chatData._Type == (byte)ChatType.Guild &&
			chatData._Kind == (byte)ServerChatType.Guild_Donate)
		{
			chatData._DonateInfo._Max = packet._Reader.ReadByte();
			chatData._DonateInfo._Curr = packet._Reader.ReadByte();

			for (int i = 0; i < 15; i++) {
				chatData._DonateInfo._DonateEndPcNo [i] = packet._Reader.ReadInt64 ();
			}

			chatData._Message			= GetStringPacket (packet._Reader.ReadBytes (70));
			// These bytes are consumed so the donate branch ends at the same offset as the other
			// two branches.
			packet._Reader.ReadBytes(10);
		}
		else if (chatData._Type == (byte)ChatType.Guild &&
			chatData._Kind == (byte)ServerChatType.Guild_Request_Uc)
		{
			// Unique-creature request layout: a 134-byte creature record plus 68 skipped bytes,
			// again 202.
			chatData._UniqueCreature = ReadUniqueCreatureInfo (packet);
			packet._Reader.ReadBytes(68);
		}
		else
		{
			// Any other kind carries a plain 202-byte message. The equal length is what lets
			// ChatGuildList read 200 records back to back.
			chatData._Message			= GetStringPacket (packet._Reader.ReadBytes (202));
		}

		return chatData;
	}

	/// <summary>
	/// 채팅 관련 패킷
	/// </summary>
	public static bool Chat (TcpSession session, PacketReader packet)
	{
		uint nTotalPeopleCount = packet._Reader.ReadUInt32 ();

		ChatData chatData = ReadChatData (packet);

		// Notice and Alert messages go to the notice message box and never reach the chat window.
		if (chatData._Type == (byte)ChatType.Notice || chatData._Type == (byte)ChatType.Alert) {
			GameMgr.Instance.ProcessNoticeMsgBox (chatData);
			return true;
		}



		// Other chat types are added only while the game process and its chat window exist;
		// otherwise the message is dropped after being read.
		if (GameMgr.ProcGame != null && GameMgr.ProcGame.m_ChatUI != null) {
			GameMgr.ProcGame.m_ChatUI.AddChatData (chatData);
		}

		return true;
	}

	public static bool ChatChannelMove (TcpSession session, PacketReader packet)
	{
		uint result = packet._Reader.ReadUInt32 ();

		// The channel field follows only a zero result; on an error result nothing further is
		// read.
		if (result == 0) {
			uint channel = packet._Reader.ReadUInt32 ();

			GameMgr.Proc.m_TempProcInfo.m_ChatServerChannel = channel;

			if (GameMgr.ProcGame != null && GameMgr.ProcGame.m_ChatUI != null) {
				GameMgr.ProcGame.m_ChatUI.UpdateChannelText ();
			}
		} else {
			string error = GetError (result);
		}

		return true;
	}

	public static bool ChatGuild (TcpSession session, PacketReader packet)
	{
		uint result = packet._Reader.ReadUInt32 ();

		// The leading result value comes before the single guild chat record.
		ChatData chatData = ReadChatGuildData (packet);

		if (GameMgr.ProcGame != null && GameMgr.ProcGame.m_ChatUI != null) {
			GameMgr.ProcGame.m_ChatUI.AddChatData (chatData);
		}

		return true;
	}

	public static bool ChatGuildList (TcpSession session, PacketReader packet)
	{
		ChatUI chatUI = null;

		// Without a chat window, the 200 records are never read and the handler returns at once.
		if (GameMgr.ProcGame != null && GameMgr.ProcGame.m_ChatUI != null) {
			chatUI = GameMgr.ProcGame.m_ChatUI;
		}

		if (chatUI == null) {
			return true;
		}

		List<ChatData> listData = new List<ChatData>();

		// Always 200 guild chat records are read, each ending on the same 202-byte payload, before
		// any of them is added. The guild alarm mark is cleared afterwards.
		for (int i = 0; i < 200; i++) {
			ChatData chatData = ReadChatGuildData (packet);
			listData.Add (chatData);
		}

		for (int i = 0; i < listData.Count; i++) {
			chatUI.AddChatData (listData [i]);
		}

		chatUI.SetActiveGuildAlarmMark (false);

		return true;
	}

	public static bool CommonJson (TcpSession session, PacketReader packet)
	{


		return true;
	}

	public static bool GameCommonErrorNtf(TcpSession session, PacketReader packet)
	{
		ushort fromTR = packet._Reader.ReadUInt16();
		uint dErrCode   = packet._Reader.ReadUInt32 ();

		// The lock released is one below the reported TR, as in Nak. Under unchecked ushort
		// arithmetic, TR 0 would release lock 65535.
		session.RemoveLock ((ushort)(fromTR - 1));

		string sError = GetError (dErrCode);
		// Only the duplicate-login error is acted on; any other code just releases the lock.
		switch(sError)
		{
		case "eErrUser_Duplication":
			GameMgr.Connection.IsMultipleLogin = true;

			if (null != GameMgr.UI)
				GameMgr.UI.CloseOpenedUI (true, true);

			MessageBox.Param param = new MessageBox.Param (
				"MSG_BOX_TITLE_DISCONNECTED", 
				"MSG_BOX_CONTENTS_DUPLICATE", 
				null,
				MessageBox.MsgBoxStyle.Default, 
				false);

			// The only button restarts the game. With the close button hidden and background
			// clicks disabled, the box cannot be dismissed any other way.
			param += new MessageBox.ButtonInfo(Singleton<GameMgr>.Instance.MsgCB_RestartGame);

			param.HideCloseButton = true;
			param.DontCloseByBGClick = true;

			GameMgr.Message.MessageBoxUI (param, true, true);

			break;
		}

		return true;
	}



	/// <summary>
	/// Event record: table ID, use flag, type, kind and a 32-bit value.
	/// </summary>
	public static EventInfo ReadEventInfo(PacketReader packet)
	{
		EventInfo eventInfo = new EventInfo ();

		eventInfo._Tid = packet._Reader.ReadUInt32 ();
		eventInfo._Use = packet._Reader.ReadBoolean ();
		eventInfo._Type = packet._Reader.ReadByte ();
		eventInfo._Kind = packet._Reader.ReadByte ();
		eventInfo._Value = packet._Reader.ReadUInt32 ();

		return eventInfo;
	}

	public static bool EventList(TcpSession session, PacketReader packet)
	{
		byte listCnt = packet._Reader.ReadByte ();

		EventInfo[] arInfo = new EventInfo[listCnt];
		for (byte I = 0; I < listCnt; ++ I) {
			arInfo [I] = ReadEventInfo (packet);
		}

		return true;
	}

	public static bool EventInfo(TcpSession session, PacketReader packet)
	{
		// The leading flag, not the record's own _Use field, is what RefreshEvent receives.
		bool bUse = packet._Reader.ReadBoolean ();

		EventInfo myEventInfo = ReadEventInfo (packet);

		GameMgr.Event.RefreshEvent (myEventInfo, bUse);

		return true;
	}
	/// <summary>
	/// Friendly battle history entry: battle key, a 34-byte name and a result byte.
	/// </summary>
	public static BattleFriendlyChatHistory ReadBattleFriendlyChatHistory(PacketReader packet)
	{
		BattleFriendlyChatHistory historyInfo = new BattleFriendlyChatHistory ();

		historyInfo._BattleInfoKey	= packet._Reader.ReadUInt64 ();
		historyInfo._PcNm			= GetStringPacket (packet._Reader.ReadBytes (34));
		historyInfo._Result			= packet._Reader.ReadByte ();

		return historyInfo;
	} 

	/// <summary>
	/// Always three defence heroes and ten history entries are read. Structures then follow with
	/// their own 16-bit count, into an array the info object must already size.
	/// </summary>
	public static BattleFriendlyChatInfo ReadBattleFriendlyChatInfo(PacketReader packet)
	{
		BattleFriendlyChatInfo Info = new BattleFriendlyChatInfo ();

		Info._Race = packet._Reader.ReadByte ();
		Info._Buff = ReadBattleBuff (packet);
		Info._DefenceHeroCnt = packet._Reader.ReadByte ();

		for (int I = 0; I < 3; ++ I) {
			Info._DefenceHeroes [I] = ReadHeroInfo (packet);
		}

		for (int I = 0; I < 10; ++ I) {
			Info._Histories[I] = ReadBattleFriendlyChatHistory (packet);
		}

		Info._StructureCnt = packet._Reader.ReadUInt16 ();

		for (ushort I = 0; I < Info._StructureCnt; ++I) {
			Info._Structures [I] = ReadStructureInfo (packet);
		}

		return Info;
	}

	/// <summary>
	/// 우호전 신청
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildBattleFriendlyApply(TcpSession session, PacketReader packet)
	{
		// The requester name uses a 202-byte field, unlike the 34-byte names elsewhere. Only the
		// requester sees the start notice.
		long nRequestPcNo = packet._Reader.ReadInt64 ();
		string sRequestCharacterName = GetStringPacket (packet._Reader.ReadBytes (202));

		GameMgr.UI.CloseWaitIndicator ();

		if (GameMgr.PcOwn.IsMe (nRequestPcNo)) {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("MSG_FRIENDLYBATTLE_START"));
		}

		return true;
	}

	/// <summary>
	/// 우호전 취소
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildBattleFriendlyCancel(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		GameMgr.UI.CloseWaitIndicator ();

		// The chat window drops that PC's friendly-battle item whether or not the PC is this
		// client.
		ChatUI chatui = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatui != null) {
			chatui.RemoveGuildChatBattleFriendlyItem (nPcNo);
		}

		if (GameMgr.PcOwn.IsMe(nPcNo)) {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("MSG_FRIENDLYBATTLE_END"));
		}

		return true;
	}

	/// <summary>
	/// 우호전 적 정보
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildBattleFriendlyChatInfo(TcpSession session, PacketReader packet)
	{

		// The decoded info is shown in the friendly battle popup's BattleInfo state if the popup
		// exists.
		BattleFriendlyChatInfo friendlyChatInfo = ReadBattleFriendlyChatInfo (packet);

		GameMgr.UI.CloseWaitIndicator ();

		FriendlyBattlePopupUI fBattleUI = GameMgr.UI.Get ("UIFriendlyBattlePopup") as FriendlyBattlePopupUI;

		if (fBattleUI != null) {
			fBattleUI.Open (FriendlyBattlePopupUI.State.BattleInfo, friendlyChatInfo);
		}
		
		return true;
	}

	/// <summary>
	/// Spawn slot record: structure number and remaining spawn time, 6 bytes.
	/// </summary>
	public static SpawnSlotInfo ReadSpawnSlotInfo (PacketReader packet)
	{
		SpawnSlotInfo info = new SpawnSlotInfo ();

		info._StructureNo = packet._Reader.ReadUInt16 ();
		info._SpawnRemainTime = packet._Reader.ReadUInt32 ();

		return info;
	}

	/// <summary>
	/// Worker donation record with a 34-byte owner name, state, end time, table ID and level.
	/// </summary>
	public static WorkerDonateInfo ReadWorkerDonateInfo (PacketReader packet)
	{
		WorkerDonateInfo info = new WorkerDonateInfo ();

		info._OwnerPcNo		= packet._Reader.ReadInt64 (); 
		info._OwnerPcName	= GetStringPacket (packet._Reader.ReadBytes (34));
		info._State			= packet._Reader.ReadByte (); 
		info._EndTime		= packet._Reader.ReadUInt32 (); 
		info._TID			= packet._Reader.ReadUInt32 (); 
		info._Lv			= packet._Reader.ReadByte (); 

		return info;
	}

	/// <summary>
	/// Unique creature record, 134 bytes: 14 bytes of header fields followed by always 15
	/// eight-byte donor PC numbers.
	/// </summary>
	public static UniqueCreatureInfo ReadUniqueCreatureInfo (PacketReader packet)
	{
		UniqueCreatureInfo info = new UniqueCreatureInfo ();

		info._StructureNo		= packet._Reader.ReadUInt16 (); 
		info._MaxDonatePcCnt	= packet._Reader.ReadByte (); 
		info._DonatePcCnt		= packet._Reader.ReadByte ();
		info._TID				= packet._Reader.ReadUInt32 ();
		info._Lv				= packet._Reader.ReadByte ();
		info._State				= packet._Reader.ReadByte ();
		info._EndTime			= packet._Reader.ReadUInt32 ();

		for (int I = 0; I < 15; ++I) {
			info._DonatePcNo[I]		= packet._Reader.ReadInt64 ();
		}

		return info;
	}

	/// <summary>
	/// 제작 시작
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GatherBegin(TcpSession session, PacketReader packet)
	{
		ushort structureNo = packet._Reader.ReadUInt16 ();

		// A structure number queued in m_CheatGatherID is consumed once, instead of starting a
		// gather for it.
		if (GameMgr.Instance.m_CheatGatherID.Contains (structureNo)) {
			GameMgr.Instance.m_CheatGatherID.Remove (structureNo);
		} else {
			GameMgr.Gather.Start (structureNo);
		}

		return true;
	}

	/// <summary>
	/// 제작 완료
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GatherEnd(TcpSession session, PacketReader packet)
	{
		// Always five generated item IDs are passed to Gather.End, including zeros.
		ushort structureNo = packet._Reader.ReadUInt16 ();
		uint[] uGenItemTid   = new uint[5];

		for (int i = 0; i < 5; ++i) {
			uGenItemTid[i] = packet._Reader.ReadUInt32 ();
		}

		GameMgr.Gather.End (structureNo, uGenItemTid);
		return true;
	}

	/// <summary>
	/// 제작 취소 : [ 워커 리콜 ]
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GatherCancel(TcpSession session, PacketReader packet)
	{
		ushort structureNo = packet._Reader.ReadUInt16 ();

		GameMgr.Gather.Cancel (structureNo);

		Debug.Log ("Receive+StructureGatherCancel : " + structureNo);
		return true;
	}

	public static bool GatherSpawnSlotAll(TcpSession session, PacketReader packet)
	{
		// The packet has no count: the number of slot records read equals the SpawnTID count of
		// the hall's current level, so the client table and the server must agree. With no hall,
		// the packet is left unread and the slots keep their old values.
		StructureHall structureHall = GameMgr.PcOwn.GetHallStructure ();

		if (structureHall) {

			int nSpawnCnt = structureHall.m_TableLvStat.SpawnTID.Count;

			GameMgr.Gather.ClearSpawnSlotInfos ();

			for (int i = 0; i < nSpawnCnt; i++) {
				GameMgr.Gather.AddSpawnSlotInfo (ReadSpawnSlotInfo (packet));
			}
		}

		return true;
	}


	/// <summary>
	/// 생산 건물 생산 시간 갱신
	/// </summary>
	/// <returns>The spawn.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GatherSpawn(TcpSession session, PacketReader packet)
	{
		// The leading byte is passed to SetSpawnSlotInfo together with the slot record, and only
		// while a game process exists.
		byte byListCnt = packet._Reader.ReadByte ();
		SpawnSlotInfo info = ReadSpawnSlotInfo (packet);

		if (GameMgr.ProcGame != null) {
			GameMgr.Gather.SetSpawnSlotInfo (byListCnt, info);
		}

		return true;
	}

	/// <summary>
	/// 워커 기여 하기 정보
	/// </summary>
	/// <returns></returns>
	public static bool WorkerDonateInfo(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool WorkerDonate(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool WorkerDonateEnd(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool WorkerDonateCancel(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool UniqueCreatureInfo(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool WorkerDonateRequest(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool WorkerDonateRequestCancel(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool UniqueCreatureExtinct(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool UniqueCreatureUpdate(TcpSession session, PacketReader packet)
	{
		return true;
	}



	/// <summary>
	/// Emblem record: eight single-byte fields.
	/// </summary>
	public static GuildEmblem ReadGuildEmblem(PacketReader packet)
	{
		GuildEmblem infoEmblem = new GuildEmblem ();

		infoEmblem._Sigil		= packet._Reader.ReadByte ();
		infoEmblem._SigilColorR	= packet._Reader.ReadByte ();
		infoEmblem._SigilColorG	= packet._Reader.ReadByte ();
		infoEmblem._SigilColorB	= packet._Reader.ReadByte ();
		infoEmblem._BackGround	= packet._Reader.ReadByte ();
		infoEmblem._Border		= packet._Reader.ReadByte ();
		infoEmblem._Flag		= packet._Reader.ReadByte ();
		infoEmblem._EmblemType	= packet._Reader.ReadByte ();

		return infoEmblem;
	}

	/// <summary>
	/// Guild info, 52 bytes: number, a 40-byte name and the emblem. Chat, ranking, target and war
	/// records all embed it.
	/// </summary>
	public static GuildInfo ReadGuildInfo(PacketReader packet)
	{
		GuildInfo info = new GuildInfo ();

		info._GuildNo = packet._Reader.ReadUInt32 ();
		info._GuildNm = GetStringPacket (packet._Reader.ReadBytes (40));
		info._Emblem = ReadGuildEmblem (packet);

		return info;
	}

	/// <summary>
	/// Base guild info is copied in with CopyMember. Creation time, join settings, scores, member
	/// counts, a 200-byte intro and the next medal gift time follow.
	/// </summary>
	public static GuildInfoEx ReadGuildInfoEx(PacketReader packet)
	{
		GuildInfo infoTemp = ReadGuildInfo (packet);

		GuildInfoEx infoEx = new GuildInfoEx ();
		infoEx.CopyMember (infoTemp);

		infoEx._CreateTime = ReadFileTime (packet);
		infoEx._JoinType = packet._Reader.ReadByte ();
		infoEx._Medal = packet._Reader.ReadInt32 ();
		infoEx._Point = packet._Reader.ReadInt32 ();
		infoEx._Lv = packet._Reader.ReadByte ();
		infoEx._Ranking = packet._Reader.ReadUInt32 ();
		infoEx._MemberCnt = packet._Reader.ReadByte ();
		infoEx._MemberMaxCnt = packet._Reader.ReadByte ();
		infoEx._Intro = GetStringPacket (packet._Reader.ReadBytes (200));
		infoEx._NeedPcTrophy = packet._Reader.ReadInt32 ();
		infoEx._MedalGiftTime = ReadFileTime (packet);

		return infoEx;
	}

	/// <summary>
	/// Guild member record with a 34-byte name, trophies, grade, donation totals, logout FILETIME
	/// and the war-participation flag.
	/// </summary>
	public static GuildMemberInfo ReadGuildMemberInfo(PacketReader packet)
	{
		GuildMemberInfo info = new GuildMemberInfo ();

		info._PcNo = packet._Reader.ReadInt64 ();
		info._Name = GetStringPacket (packet._Reader.ReadBytes (34));
		info._Race = packet._Reader.ReadByte ();
		info._Lv = packet._Reader.ReadByte ();
		info._MainHeroTid = packet._Reader.ReadUInt32 ();
		info._Trophy = packet._Reader.ReadInt32 ();
		info._Rank = packet._Reader.ReadByte ();
		info._State = packet._Reader.ReadByte ();
		info._Grade = packet._Reader.ReadByte ();
		info._DonatedUnit = packet._Reader.ReadUInt32 ();
		info._DonatedMedal = packet._Reader.ReadInt32 ();
		info._DonatedPoint = packet._Reader.ReadInt32 ();
		info._LogoutTime = ReadFileTime (packet);
		info._GuildWarParticipate = packet._Reader.ReadBoolean ();


		return info;
	}

	/// <summary>
	/// Guild history entry: FILETIME, type, the PC involved and a 64-bit value.
	/// </summary>
	public static GuildHistoryInfo ReadGuildHistory(PacketReader packet)
	{
		GuildHistoryInfo info = new GuildHistoryInfo ();

		info._Time = ReadFileTime (packet);
		info._Type =packet._Reader.ReadByte ();
		info._PcNo = packet._Reader.ReadInt64 ();
		info._PcNm = GetStringPacket (packet._Reader.ReadBytes (34));
		info._Race = packet._Reader.ReadByte ();
		info._MainHeroTid = packet._Reader.ReadUInt32();
		info._Rank = packet._Reader.ReadByte ();
		info._BigIntVal = packet._Reader.ReadInt64 ();
		return info;
	}

	/// <summary>
	/// 길드 정보
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildInfo(TcpSession session, PacketReader packet)
	{
		GuildInfoEx infoEx = ReadGuildInfoEx (packet);

		// Guild number 0 with an empty name is treated as disbanded: only the disband notice is
		// shown and the guild window is not opened.
		if (infoEx._GuildNo == 0 && string.IsNullOrEmpty(infoEx._GuildNm)) {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("&(UI_GUILD_DISBAND_DESC)"));
			return true;
		}

		GuildUI guildUi = GameMgr.UI.Get ("UIGuild") as GuildUI;

		if (guildUi) {
			guildUi.Open (infoEx);
		}

		return true;
	}

	/// <summary>
	/// 길드 생성
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildCreate(TcpSession session, PacketReader packet)
	{
		// The creator is recorded with the Master grade, and the guild window is closed if it is
		// open.
		GuildInfoEx infoEx = ReadGuildInfoEx (packet);

		GameMgr.Message.NoticeMessageUI (
			string.Format (
				UIMgr.GetString ("MSG_GUILD_CREATED"),
				infoEx._GuildNm));

		GameMgr.Guild.SetGuildInfoEx (infoEx);
		GameMgr.Guild.SetGuildGrade ((byte)GuildMemberGrade.Master);

		GuildUI guildUI = GameMgr.UI.Get ("UIGuild") as GuildUI;

		if (guildUI != null && guildUI.IsOpen()) {
			guildUI.Close ();
		}

		return true;
	}

	/// <summary>
	/// 길드 삭제
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildDelete(TcpSession session, PacketReader packet)
	{
		string sGuildName = GetStringPacket (packet._Reader.ReadBytes (40));

		

		// The left notice and RecvGuildOut run only when the game process and guild manager exist;
		// the wait indicator closes regardless.
		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("MSG_GUILD_LEFT",sGuildName));
			GameMgr.Guild.RecvGuildOut ();
		}

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 길드 검색
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildSearch(TcpSession session, PacketReader packet)
	{
		// Search results are read even without a guild manager, but are delivered only when one
		// exists.
		byte byListCnt = packet._Reader.ReadByte ();

		GuildInfoEx[] arInfoEx = new GuildInfoEx[byListCnt];

		for (byte I = 0; I < byListCnt; ++I) {
			arInfoEx [I] = ReadGuildInfoEx (packet);
		}

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvSearchGuildList (arInfoEx);
		}

		return true;
	}

	/// <summary>
	/// 길드원 목록
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildMemberList(TcpSession session, PacketReader packet)
	{
		// Member count byte, so up to 255 members, each in the full member record layout.
		byte byMemberCnt = packet._Reader.ReadByte ();

		GuildMemberInfo[] arInfo = new GuildMemberInfo[byMemberCnt];

		for (byte I = 0; I < byMemberCnt; ++I) {
			arInfo [I] = ReadGuildMemberInfo (packet);
		}

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvShowingGuildMemberList (arInfo);
		}

		return true;
	}

	/// <summary>
	/// 길드 정보 변경
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildModifyInfo(TcpSession session, PacketReader packet)
	{
		string sIntro = GetStringPacket (packet._Reader.ReadBytes (200));
		GuildEmblem emblem = ReadGuildEmblem (packet);
		byte byJoinType = packet._Reader.ReadByte ();
		int nNeedPcTrophy = packet._Reader.ReadInt32 ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			// Builds a copy of the current guild info with the four changed fields and hands it to
			// SetGuildInfoEx, so the stored info is replaced rather than edited in place.
			GuildInfoEx changedInfoEx = new GuildInfoEx ();
			changedInfoEx.CopyMember (GameMgr.Guild.MyGuildInfoEx);
			changedInfoEx._Intro = sIntro;
			changedInfoEx._Emblem = emblem;
			changedInfoEx._JoinType = byJoinType;
			changedInfoEx._NeedPcTrophy = nNeedPcTrophy;

			GameMgr.Guild.SetGuildInfoEx (changedInfoEx);
		}

		return true;
	}

	/// <summary>
	/// 길드 가입
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildJoin(TcpSession session, PacketReader packet)
	{
		bool bRequested = packet._Reader.ReadBoolean ();

		GuildInfoEx infoEx = ReadGuildInfoEx (packet);

		// A requested join shows only the request notice. An immediate join shows the joined
		// notice, stores the guild and asks for the rest of the guild data. Both indicators are
		// sent either way.
		GameMgr.Message.NoticeMessageUI(string.Format (UIMgr.GetString(bRequested ? "MSG_GUILD_JOIN_REQUESTED" : "MSG_GUILD_JOINED"),infoEx._GuildNm));

		if (!bRequested) {
			GameMgr.Guild.SetGuildInfoEx (infoEx);
			GameMgr.Guild.SendNeedGuildPackets ();
		}

		GameMgr.UI.CloseWaitIndicator ();


		GameMgr.Indicator.SendIndicator (IndicatorType.Guild,
			(byte)0,
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);
		
		GameMgr.Indicator.SendIndicator (IndicatorType.Funnel,
			(byte)7,
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);

		return true;
	}

	/// <summary>
	/// 가입 신청자 목록
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildJoinQList(TcpSession session, PacketReader packet)
	{
		byte byMemberCnt = packet._Reader.ReadByte ();

		GuildMemberInfo[] arInfo = new GuildMemberInfo[byMemberCnt];

		for (byte I = 0; I < byMemberCnt; ++I) {
			arInfo [I] = ReadGuildMemberInfo (packet);
		}

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvJoinMembers (arInfo);
		}

		return true;
	}

	/// <summary>
	/// 가입 신청 응답 : [ 킥아웃 / 가입 승인 ]
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildJoinQResponse(TcpSession session, PacketReader packet)
	{

		long nPcNo = packet._Reader.ReadInt64 ();
		GuildJoinResult eResult = (GuildJoinResult)packet._Reader.ReadByte ();
		string sCharName = GetStringPacket (packet._Reader.ReadBytes (34));

		string sGuildName = GetStringPacket (packet._Reader.ReadBytes (40));

		// For this client's own PC, Reject shows a notice and Accept fetches guild data, while
		// other results do nothing. For another PC, the chat window and the guild manager are
		// updated instead.
		if (GameMgr.PcOwn.IsMe (nPcNo)) {
			switch (eResult) {
			case GuildJoinResult.Reject:
				{
					string sMessage = UIMgr.GetString ("MSG_GUILD_JOINRESULT_REJECT", sGuildName);
					GameMgr.Message.NoticeMessageUI (sMessage);
				}

				break;
			case GuildJoinResult.Accept:
				{
					GameMgr.Guild.SendNeedGuildPackets ();
				}

				break;
			}
		} else {
			 
			 ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

			// Accept and Kickout remove that PC's join-request item; Reject only rewrites its sub
			// label with the character name.
			if (eResult == GuildJoinResult.Accept || eResult == GuildJoinResult.Kickout) {
				if (chatUI) {
					chatUI.RemoveChatItemJoinReqTypeUIByPcNo (nPcNo);
				}
			} else {
				if (eResult == GuildJoinResult.Reject && chatUI) {
					chatUI.ChangeSubLabelText (nPcNo, sCharName);
				}
			}

			if (GameMgr.ProcGame && GameMgr.Guild) {
				GameMgr.Guild.RecvJoinQResponse (nPcNo);
			}

		}
		return true;
	}

	public static bool GuildOut(TcpSession session, PacketReader packet)
	{
		string sGuildName = GetStringPacket (packet._Reader.ReadBytes (40));

		long nPcNo = packet._Reader.ReadInt64();

		string sCharName = GetStringPacket (packet._Reader.ReadBytes (34));

		// When this client left, the guild is cleared and a notice shown. Otherwise, or when the
		// game process or guild manager is missing, only that PC's request items are removed from
		// chat.
		if (GameMgr.ProcGame && GameMgr.Guild && GameMgr.PcOwn.PcNo ==nPcNo) {
			GameMgr.Guild.RecvGuildOut ();
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("MSG_GUILD_LEFT",sGuildName));
		} else {
			ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

			if (chatUI) {
				chatUI.RemoveAllReqChatItemUI (nPcNo);
			}
		}
		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	public static bool GuildKickout(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		// Kickout reaches the guild manager and the chat window only inside the game process; the
		// wait indicator closes in all cases.
		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvKickout (nPcNo);

			ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

			if (chatUI) {
				chatUI.RemoveAllReqChatItemUI (nPcNo);
			}
		}
		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	/// <summary>
	/// 길드원 정보 변경
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildMemberInfo(TcpSession session, PacketReader packet)
	{
		GuildMemberInfo memberInfo = ReadGuildMemberInfo (packet);

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildMember (memberInfo);
		}

		return true;
	}

	/// <summary>
	/// 길드 레벨 업그레이드
	/// </summary>
	/// <returns>The upgrade.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildUpgrade(TcpSession session, PacketReader packet)
	{
		return true;
	}

	/// <summary>
	/// 길드 이력
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildHistoryAll(TcpSession session, PacketReader packet)
	{
		// History count byte, then that many history entries, delivered as one list.
		byte cnt = packet._Reader.ReadByte();

		GuildHistoryInfo[] infoHistory = new GuildHistoryInfo[cnt];

		for (byte i = 0; i < cnt; ++i) {
			infoHistory [i] = ReadGuildHistory (packet);
		}

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvHistoryAll (infoHistory);
		}

		return true;
	}


	/// <summary>
	/// 길드 이력 추가
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildHistory(TcpSession session, PacketReader packet)
	{
		GuildHistoryInfo info = ReadGuildHistory (packet);

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvHistory (info);
		}

		return true;
	}

	/// <summary>
	/// 길드 메달 
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildMedal(TcpSession session, PacketReader packet)
	{
		int nMedalValue = packet._Reader.ReadInt32 ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildMedal (nMedalValue);
		}

		return true;
	}

	/// <summary>
	/// 길드 메달 선물 가능
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildMedalGift(TcpSession session, PacketReader packet)
	{
		// The next gift time arrives as FILETIME and is passed on unconverted.
		System.Runtime.InteropServices.ComTypes.FILETIME nextMedalGiftTime= ReadFileTime (packet);

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildMedalGift (nextMedalGiftTime);
		}

		return true;
	}

	/// <summary>
	/// 길드 포인트
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildPoint(TcpSession session, PacketReader packet)
	{
		int nPointValue = packet._Reader.ReadInt32 ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildPoint (nPointValue);
		}

		return true;
	}

	/// <summary>
	/// 길드 레벨 상승
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildLvUp(TcpSession session, PacketReader packet)
	{
		
		byte byLevel = packet._Reader.ReadByte ();
		byte byHallLevel = packet._Reader.ReadByte ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildLv (byLevel, byHallLevel);
		}

		return true;
	}

	/// <summary>
	/// 길드 공지
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildNotice(TcpSession session, PacketReader packet)
	{
		// The notice uses a 400-byte field, up to 200 UTF-16 units.
		string sNotice = GetStringPacket (packet._Reader.ReadBytes (400));

		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;
		if (chatUI) {
			chatUI.AddGuildNoticeMessage (sNotice);
		}

		return true;
	}

	/// <summary>
	/// 길드 공지사항 편집시작
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildEditStart(TcpSession session, PacketReader packet)
	{
		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatUI) {
			// The board opens with a flag that is true for masters and elders, judged from this
			// client's own guild grade.
			chatUI.OpenNoticeBoard (GameMgr.Guild.IsGuildMaster () || GameMgr.Guild.IsGuildElder ());
		}

		return true;
	}

	/// <summary>
	/// 길드 공지사항 편집취소
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildEditCancel(TcpSession session, PacketReader packet)
	{
		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatUI) {
			// Cancel closes the board with false; GuildEditSet closes it with true.
			chatUI.CloseNoticeBoard (false);
		}
		return true;
	}

	/// <summary>
	/// 길드 공지사항 편집 완료
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildEditSet(TcpSession session, PacketReader packet)
	{

		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatUI) {
			chatUI.CloseNoticeBoard (true);
		}
		return true;
	}


	/// <summary>
	/// 길드원 공유 목록
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildBattleShareList(TcpSession session, PacketReader packet)
	{
		byte byCnt = packet._Reader.ReadByte ();

		BattleHistoryInfo[] infoHistory = new BattleHistoryInfo[byCnt];

		for (byte i = 0; i < byCnt; ++i) {
			infoHistory [i] = ReadBattleHistoryInfo (packet);
		}

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvSharedBattleList (infoHistory);
		}

		return true;
	}

	/// <summary>
	/// 이름 변경
	/// </summary>
	public static bool GuildUpdateName(TcpSession session, PacketReader packet)
	{
		uint tID = packet._Reader.ReadUInt32 ();
		string sGuildName = GetStringPacket (packet._Reader.ReadBytes (40));

		GameMgr.Guild.RecvGuildUpdateName (tID, sGuildName);

		return true;
	}

	/// <summary>
	/// Raid base record: table ID, state, a 34-byte attacker name, remaining structure count and an
	/// embedded memo.
	/// </summary>
	public static GuildRaidBase ReadGuildRaidBase(PacketReader packet)
	{
		GuildRaidBase info = new GuildRaidBase ();

		info._Tid				= packet._Reader.ReadUInt32 ();
		info._State				= packet._Reader.ReadByte ();
		info._AtkPcNm			= GetStringPacket (packet._Reader.ReadBytes (34));
		info._RemainStructureCnt = packet._Reader.ReadUInt16 ();
		info._Memo				= ReadGuildRaidMemo (packet);

		return info;
	}

	/// <summary>
	/// Memo record: a 200-byte message, a 34-byte last editor name and the update FILETIME.
	/// </summary>
	public static GuildRaidMemo ReadGuildRaidMemo(PacketReader packet)
	{
		GuildRaidMemo info = new GuildRaidMemo ();

		info._Msg				= GetStringPacket (packet._Reader.ReadBytes (200));
		info._LastModifyPcNm	= GetStringPacket (packet._Reader.ReadBytes (34));
		info._UpdateTime		= ReadFileTime (packet);

		return info;
	}

	/// <summary>
	/// Raid field record ending in always six base records, which ReadGuildRaidBase must be able to
	/// store in _Base.
	/// </summary>
	public static GuildRaidField ReadGuildRaidField(PacketReader packet)
	{
		GuildRaidField info = new GuildRaidField ();

		info._RaidKey				= packet._Reader.ReadUInt64 ();
		info._Tid					= packet._Reader.ReadUInt32 ();
		info._RemainAttackCnt		= packet._Reader.ReadByte ();
		info._RemainGuildAttackCnt	= packet._Reader.ReadByte ();
		info._RemainTimeSec			= packet._Reader.ReadUInt32 ();
		info._MyPoint				= packet._Reader.ReadInt32 ();
		info._Participation			= packet._Reader.ReadBoolean ();

		for (byte i = 0; i < 6; ++i) {
			info._Base [i] = ReadGuildRaidBase (packet);
		}

		return info;
	}

	public static GuildRaidHistory ReadGuildRaidHistory(PacketReader packet)
	{
		GuildRaidHistory info = new GuildRaidHistory ();
		info._RaidKey			= packet._Reader.ReadUInt64 ();
		info._Tid				= packet._Reader.ReadUInt32 ();
		info._Point				= packet._Reader.ReadInt32 ();
		info._PointMax			= packet._Reader.ReadInt32 ();
		info._EndTime			= ReadFileTime (packet);

		return info;
	}

	public static GuildRaidBattleHistory ReadGuildRaidBattleHistory(PacketReader packet)
	{
		GuildRaidBattleHistory info = new GuildRaidBattleHistory();
		info._PcNo				= packet._Reader.ReadInt64 ();
		info._PcNm				= GetStringPacket (packet._Reader.ReadBytes (34));
		info._Race				= packet._Reader.ReadByte ();
		info._Lv				= packet._Reader.ReadByte ();
		info._Grade				= packet._Reader.ReadByte ();
		info._MainHeroTid		= packet._Reader.ReadUInt32 ();
		info._Point				= packet._Reader.ReadInt32 ();
		info._BattleInfoKey		= packet._Reader.ReadUInt64 ();
		info._EndTime			= ReadFileTime (packet);

		return info;
	}

	public static GuildRaidRecord ReadGuildRaidRecord(PacketReader packet)
	{
		GuildRaidRecord info = new GuildRaidRecord ();
		info._Point				= packet._Reader.ReadInt32 ();
		info._Ranking			= packet._Reader.ReadInt32 ();
		info._PlayCnt			= packet._Reader.ReadInt32 ();
		info._CompleteRate		= packet._Reader.ReadSingle ();
		info._MostPlayTid		= packet._Reader.ReadUInt32 ();
		info._LastPlayTid		= packet._Reader.ReadUInt32 ();

		return info;
	}

	public static GuildRaidMemberStats ReadGuildRaidMemberStats(PacketReader packet)
	{
		GuildRaidMemberStats info = new GuildRaidMemberStats ();

		info._PcNo				= packet._Reader.ReadInt64 ();
		info._PcNm				= GetStringPacket (packet._Reader.ReadBytes (34));
		info._AttendanceCnt		= packet._Reader.ReadUInt32 ();
		info._NonattendanceCnt	= packet._Reader.ReadUInt32 ();

		return info;
	}

	public static GuildRaidMarking ReadGuildRaidMarking (PacketReader packet)
	{
		GuildRaidMarking info = new GuildRaidMarking ();

		info._StructureNo		= packet._Reader.ReadUInt16 ();
		info._Marking			= packet._Reader.ReadByte ();

		return info;
	}

	/// <summary>
	/// Reward resource: type, kind and three 64-bit values for base, MVP and contribution.
	/// </summary>
	public static GuildRaidRewardResource ReadGuildRaidRewardResource(PacketReader packet)
	{
		GuildRaidRewardResource info = new GuildRaidRewardResource ();

		info._Type				= packet._Reader.ReadByte ();
		info._Kind				= packet._Reader.ReadByte ();
		info._Value				= packet._Reader.ReadUInt64 ();
		info._MVPValue			= packet._Reader.ReadUInt64 ();
		info._ContributionValue	= packet._Reader.ReadUInt64 ();

		return info;
	}

	/// <summary>
	/// Raid reward: my points, MVP name and points, then always three resource records.
	/// </summary>
	public static GuildRaidReward ReadGuildRaidReward(PacketReader packet)
	{
		GuildRaidReward info = new GuildRaidReward ();
		info._MyPoint			= packet._Reader.ReadInt32 ();
		info._MVPName			= GetStringPacket (packet._Reader.ReadBytes (34));
		info._MVPPoint			= packet._Reader.ReadInt32 ();

		for (byte i = 0; i < 3; ++i) {
			info._Resources [i] = ReadGuildRaidRewardResource (packet);
		}

		return info;
	}

	/// <summary>
	/// 전투상태 변경 통지
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidStateNtf(TcpSession session, PacketReader packet)
	{
		// Wire order is attack-result time, state, remaining time, but RecvGuildRaidState takes
		// them as state, remaining time, attack-result time.
		uint nAttackResultRemainTimeSec = packet._Reader.ReadUInt32 ();
		byte byState = packet._Reader.ReadByte ();
		uint nRemainTimeSec = packet._Reader.ReadUInt32 ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildRaidState ((GuildRaidState)byState, nRemainTimeSec, nAttackResultRemainTimeSec);
		}

		return true;
	}

	/// <summary>
	/// 페이즈 정보
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidField(TcpSession session, PacketReader packet)
	{
		GuildRaidField info = ReadGuildRaidField (packet);

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildRaidFieldInfo (info);
		}

		return true;
	}

	/// <summary>
	/// 길드 레이드 공격 당함 방어,공격 모두 사용
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidBattleUnderAttack(TcpSession session, PacketReader packet)
	{
		// Attack notice fields are passed to the RecvGuildRaidFieldInfo overload that takes four
		// values, not the one used for a full field record.
		uint nAttackResultRemainTimeSec = packet._Reader.ReadUInt32 ();
		byte byState = packet._Reader.ReadByte ();
		string sAtkPcNm = GetStringPacket (packet._Reader.ReadBytes (34));
		ushort StructureNo = packet._Reader.ReadUInt16 ();

		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildRaidFieldInfo (nAttackResultRemainTimeSec, byState, sAtkPcNm, StructureNo);
		}

		return true;
	}

	/// <summary>
	/// 길드 거점 메모 정보
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidMemoInfo(TcpSession session, PacketReader packet)
	{
		// Memo info is delivered to the guild manager without a game-process check, and the wait
		// indicator closes afterwards.
		GuildRaidMemo info = ReadGuildRaidMemo (packet);

		GameMgr.Guild.RecvGuildRaidMemoInfo (info);

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}


	/// <summary>
	/// 길드 레이드 메모장 변경 완료
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidMemoModify(TcpSession session, PacketReader packet)
	{
		GameMgr.Guild.RecvGuildRaidMemoModify ();

		return true;
	}

	/// <summary>
	/// 길드 레이드 이력
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidHistory(TcpSession session, PacketReader packet)
	{
		byte cnt = packet._Reader.ReadByte ();

		GuildRaidHistory[] histories = new GuildRaidHistory[cnt];

		for (byte i = 0; i < cnt; ++i) {
			histories [i] = ReadGuildRaidHistory (packet);
		}

		// Sorted ascending by end time after TimeUtil.FileTimeToLong, so the oldest raid comes
		// first.
		Array.Sort (histories,
			(GuildRaidHistory left, GuildRaidHistory right) => 
			{
				return TimeUtil.FileTimeToLong(left._EndTime).CompareTo(TimeUtil.FileTimeToLong(right._EndTime));
			}
		);

		GameMgr.Guild.RecvGuildRaidHistory (histories);

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 길드 레이드 시뮬레이션 리스트
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidBattleHistory(TcpSession session, PacketReader packet)
	{
		ulong nRaidKey = packet._Reader.ReadUInt64 ();
		uint nTid = packet._Reader.ReadUInt32 ();
		int nMyPoint = packet._Reader.ReadInt32 ();
		int nOffensiveRemainCnt = packet._Reader.ReadInt32 ();
		byte byCnt = packet._Reader.ReadByte ();

		GuildRaidBattleHistory[] histories = new GuildRaidBattleHistory[byCnt];

		for (byte i = 0; i < byCnt; ++i) {
			histories [i] = ReadGuildRaidBattleHistory (packet);
		}

		// Same ascending end-time order as the raid history, oldest battle first.
		Array.Sort (histories,
			(GuildRaidBattleHistory left, GuildRaidBattleHistory right) => 
			{
				return TimeUtil.FileTimeToLong(left._EndTime).CompareTo(TimeUtil.FileTimeToLong(right._EndTime));
			}
		);

		GameMgr.Guild.RecvGuildRaidBattleHistory (nRaidKey, nTid, nMyPoint, nOffensiveRemainCnt, histories);

		GameMgr.UI.CloseWaitIndicator ();


		return true;
	}

	public static bool GuildRaidRewardReceive(TcpSession session, PacketReader packet)
	{
		// Each received amount is subtracted from the matching pending total kept by the guild
		// manager before the reward is shown; for example, pending 500 and received 200 leaves
		// 300.
		RewardInfo Reward = new RewardInfo ();

		for (int I = 0; I < 3; ++I) {
			Reward._Money [I] = packet._Reader.ReadUInt64 ();
			GameMgr.Guild.m_GuildRaidRewardMoney [I] -= Reward._Money [I];
		}

		for (int i = 0; i < 5; ++i) {
			Reward._Rune[i] = packet._Reader.ReadUInt32 ();
			GameMgr.Guild.m_GuildRaidRewardRune[i] -= Reward._Rune[i];
		}

		Reward._Cash = packet._Reader.ReadUInt32 ();
		GameMgr.Guild.m_GuildRaidRewardCash -= Reward._Cash;

		// The reward is always shown with false as the get-reward flag, unlike the war and
		// occupation handlers, which read it from the packet.
		GameMgr.Gather.EndBattleReward (BattleType.GuildRaid, Reward, false);

		return true;
	}

	/// <summary>
	/// 길드레이드 보상 정보
	/// </summary>
	/// <returns>The raid reward info.</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildRaidRewardInfo(TcpSession session, PacketReader packet)
	{
		GuildRaidReward info = ReadGuildRaidReward (packet);

		GameMgr.Guild.RecvGuildRaidRewardInfo (info);

		return true;
	}

	public static bool GuildRaidRecord(TcpSession session, PacketReader packet)
	{
		GuildRaidRecord info = ReadGuildRaidRecord (packet);

		GameMgr.Guild.RecvGuildRaidRecord (info);

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	public static bool GuildRaidStats(TcpSession session, PacketReader packet)
	{
		// Stats type byte and count byte, then that many member stats with 34-byte names.
		byte bType = packet._Reader.ReadByte();
		byte cnt = packet._Reader.ReadByte();

		GuildRaidMemberStats[] stats = new GuildRaidMemberStats[cnt];

		for (byte i = 0; i < cnt; ++i) {
			stats [i] = ReadGuildRaidMemberStats (packet);
		}


		GameMgr.Guild.RecvGuildRaidStats ((GuildRaidStatsType)bType, stats);

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}



	public static bool GuildRaidMarkingSet(TcpSession session, PacketReader packet)
	{

		return true;
	}

	public static bool GuildRaidMarkingGet(TcpSession session, PacketReader packet)
	{
		// The 16-bit count allows up to 65,535 markings of 3 bytes each.
		ushort cnt = packet._Reader.ReadUInt16 ();

		GuildRaidMarking[] markings = new GuildRaidMarking[cnt];

		for (ushort i = 0; i < cnt; ++i) {
			markings [i] = ReadGuildRaidMarking (packet);
		}
			
		GameMgr.Guild.RecvGuildRaidMarkingGet (markings);

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}


	/// <summary>
	/// War member record ending in a 34-byte name and a full-supported flag. GuildWarFieldInfo
	/// always reads 50 per side.
	/// </summary>
	public static GuildWarMember ReadGuildWarMember(PacketReader packet)
	{
		GuildWarMember member = new GuildWarMember ();

		member._PcNo				= packet._Reader.ReadInt64 ();
		member._Race				= packet._Reader.ReadByte ();
		member._Level				= packet._Reader.ReadByte ();
		member._HallLevel			= packet._Reader.ReadByte ();
		member._AttackRemainCnt		= packet._Reader.ReadByte ();
		member._UnderAttackPcNo		= packet._Reader.ReadInt64 ();
		member._UnderAttackTime		= ReadFileTime (packet);
		member._DestroyRate			= packet._Reader.ReadSingle ();
		member._PcName				= GetStringPacket (packet._Reader.ReadBytes (34));
		member._FullSupported		= packet._Reader.ReadBoolean ();

		return member;
	}

	/// <summary>
	/// War history record: key, state, state time, member count, then a left and a right side, each
	/// with guild info, stars, average destroy rate and points.
	/// </summary>
	public static GuildWarHistory ReadGuildWarHistory (PacketReader packet)
	{
		GuildWarHistory history = new GuildWarHistory ();

		history._WarKey			= packet._Reader.ReadUInt64 ();
		history._State			= packet._Reader.ReadByte ();
		history._StateTime		= ReadFileTime (packet);
		history._MemberCnt		= packet._Reader.ReadByte ();
		history._LGuild			= ReadGuildInfo (packet);
		history._LStar			= packet._Reader.ReadByte ();
		history._LAvgDestroyRate = packet._Reader.ReadSingle ();
		history._LPoint			= packet._Reader.ReadInt32 ();
		history._RGuild			= ReadGuildInfo (packet);
		history._RStar			= packet._Reader.ReadByte ();
		history._RAvgDestroyRate = packet._Reader.ReadSingle ();
		history._RPoint			= packet._Reader.ReadInt32 ();

		return history;
	}

	public static GuildWarScore ReadGuildWarScore (PacketReader packet)
	{
		GuildWarScore score = new GuildWarScore ();
		score._Guild			= ReadGuildInfo (packet);
		score._Point			= packet._Reader.ReadInt32 ();
		score._Star				= packet._Reader.ReadInt32 ();
		score._WinCnt			= packet._Reader.ReadUInt32 ();
		score._AttackCnt		= packet._Reader.ReadUInt32 ();
		score._AvgDestroyRate	= packet._Reader.ReadSingle ();

		return score;
	}

	/// <summary>
	/// War result: both scores, three reward amounts, three added amounts and added cash.
	/// </summary>
	public static GuildWarResult ReadGuildWarResult (PacketReader packet)
	{
		GuildWarResult result = new GuildWarResult ();

		result._MyScore			= ReadGuildWarScore (packet);
		result._EnemyScore		= ReadGuildWarScore (packet);

		for (int i = 0; i < 3; ++i) {
			result._RewardMoney [i] = packet._Reader.ReadUInt64 ();
		} 

		for (int i = 0; i < 3; ++i) {
			result._AddMoney [i] = packet._Reader.ReadUInt64 ();
		}

		result._AddCash			= packet._Reader.ReadUInt32 ();

		return result;
	}

	/// <summary>
	/// War battle history entry with both guilds, both PCs and their 34-byte names, destroy rate
	/// and battle key.
	/// </summary>
	public static GuildWarBattleHistory ReadGuildWarBattleHistory (PacketReader packet)
	{
		GuildWarBattleHistory history = new GuildWarBattleHistory ();

		history._WarKey			= packet._Reader.ReadUInt64 ();
		history._StartTime		= ReadFileTime (packet);
		history._AtkGuildNo		= packet._Reader.ReadUInt32 ();
		history._AtkPcNo		= packet._Reader.ReadInt64 ();
		history._AtkPcName		= GetStringPacket (packet._Reader.ReadBytes (34));
		history._DefGuildNo		= packet._Reader.ReadUInt32 ();
		history._DefPcNo		= packet._Reader.ReadInt64 ();
		history._DefPcName		= GetStringPacket (packet._Reader.ReadBytes (34));
		history._DestroyRate	= packet._Reader.ReadSingle ();
		history._BattleInfoKey	= packet._Reader.ReadUInt64 ();

		return history;
	}

	public static GuildWarBattleSimpleResult ReadGuildWarBattleSimpleResult (PacketReader packet)
	{
		GuildWarBattleSimpleResult result = new GuildWarBattleSimpleResult ();

		result._PcNo			= packet._Reader.ReadInt64 ();
		result._PcNm			= GetStringPacket (packet._Reader.ReadBytes (34));
		result._DestroyRate		= packet._Reader.ReadSingle ();
		result._BattleInfoKey	= packet._Reader.ReadUInt64 ();

		return result;
	}
		

	/// <summary>
	/// 길드전 상태 전송 : [ 어느 종족이 이겼는지도 전달 ]
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildWarState(TcpSession session, PacketReader packet)
	{
		byte byState = packet._Reader.ReadByte ();
		uint nRemainTimeSec = packet._Reader.ReadUInt32 ();
		ulong nWarKey = packet._Reader.ReadUInt64 ();
		byte byWinCampType = packet._Reader.ReadByte ();


		// State, time, key and winning camp are passed through unchanged; the state byte is cast
		// to GuildWarStateType.
		GameMgr.Guild.RecvGuildWarState ((GuildWarStateType)byState, nRemainTimeSec, nWarKey, byWinCampType);

		return true;
	}

	/// <summary>
	/// 길드전 참여 정보
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool GuildWarParticipateChange(TcpSession session, PacketReader packet)
	{
		bool participate = packet._Reader.ReadBoolean ();

		// Only this client's own member entry is updated, and only if the guild manager has it.
		GuildMemberInfo memberInfo = GameMgr.Guild.GetGuildMemberInfo (GameMgr.PcOwn.PcNo);

		if (memberInfo != null) {
			memberInfo._GuildWarParticipate = participate;
		}

		GuildUI guildUI = GameMgr.UI.Get ("UIGuild") as GuildUI;

		if (guildUI && guildUI.IsOpen()) {
			guildUI.RefreshGuildWarList ();
		}

		return true;
	}

	public static bool GuildWarApply(TcpSession session, PacketReader packet)
	{
		GuildWarRequestUI gUI = GameMgr.UI.Get ("UIGuildWarRequest") as GuildWarRequestUI;

		if (gUI) {
			gUI.RecvGuildWarRequest ();
		}

		return true;
	}

	public static bool ApplyCancel(TcpSession session, PacketReader packet)
	{
		GuildWarRequestUI gUI = GameMgr.UI.Get ("UIGuildWarRequest") as GuildWarRequestUI;

		if (gUI) {
			gUI.RecvGuildWarCancel ();
		}

		return true;
	}

	public static bool GuildWarFieldInfo(TcpSession session, PacketReader packet)
	{
		GuildMgr guildMgr = GameMgr.Guild;

		// Returns false before reading anything when no guild manager exists. Otherwise the member
		// list is cleared first and rebuilt from this packet.
		if(null == guildMgr)
		{
			return false;
		}

		guildMgr.ClearGuildWarMemeber ();

		ulong nWarKey = packet._Reader.ReadUInt64 ();

		guildMgr.GuildWarEnemyGuildInfo = ReadGuildInfo (packet);
		guildMgr.GuildWarMemberCntPerGuild = packet._Reader.ReadByte();

		// Both sides always occupy 50 member slots on the wire, whatever GuildWarMemberCntPerGuild
		// says, so 100 member records are read.
		int nMemberCntMax = 50;

		GuildWarMember[] ourWarMemeber = new GuildWarMember[nMemberCntMax];

		for (byte I = 0; I < nMemberCntMax; ++I) {
			ourWarMemeber [I] = ReadGuildWarMember (packet);
		}

		GuildWarMember[] enemyWarMemeber = new GuildWarMember[nMemberCntMax];

		for (byte I = 0; I < nMemberCntMax; ++I) {
			enemyWarMemeber [I] = ReadGuildWarMember (packet);
		}

		// Each side is sorted by ascending level before being added. Array.Sort is not stable, so
		// members of equal level may change their relative order.
		Array.Sort (ourWarMemeber,
			(GuildWarMember left, GuildWarMember right) => 
			{
				return left._Level.CompareTo(right._Level);
			}
		);

		Array.Sort (enemyWarMemeber,
			(GuildWarMember left, GuildWarMember right) => 
			{
				return left._Level.CompareTo(right._Level);
			}
		);

		for (byte I = 0; I < nMemberCntMax; ++I) {
			guildMgr.AddGuildWarMemeber (ourWarMemeber [I], true);
		}

		for (byte I = 0; I < nMemberCntMax; ++I) {
			guildMgr.AddGuildWarMemeber (enemyWarMemeber [I], false);
		}
		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;

		// The war key is stored on the window; an open window is refreshed and a closed one is
		// opened.
		if(battleGuildWarUI)
		{
			battleGuildWarUI.GuildWarKey = nWarKey;

			if(battleGuildWarUI.IsOpen())
			{
				battleGuildWarUI.RefreshAll();
			}
			else
			{
				GameMgr.UI.Open("UIBattleGuildWar");
			}
		}
		return true;
	}

	public static bool GuildWarReadyOurMember(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		uint[] uHeroTid = new uint[3];
		GuildTowerUnit[] guildTowerUnit = new GuildTowerUnit[8];

		for (int i = 0; i < 3; i ++) {
			uHeroTid [i] = packet._Reader.ReadUInt32 ();
		}

		// Supported and maximum counts are signed bytes passed as is to the ready window, along
		// with the three hero IDs.
		sbyte tSupportedCnt = packet._Reader.ReadSByte();
		sbyte tSupportMaxCnt = packet._Reader.ReadSByte();

		for (byte I = 0; I < 8; ++I) {
			guildTowerUnit [I] = ReadGuildTowerUnit (packet);
		}

		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (battleGuildWarUI) {
			battleGuildWarUI.RefreshTowerUnits (guildTowerUnit);
			battleGuildWarUI.OpenReadyOurPcInfoWindow (nPcNo, uHeroTid, tSupportedCnt, tSupportMaxCnt);
		}


		return true;
	}

	public static bool GuildWarReadyEnemyMember(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		uint[] uHeroTid = new uint[3];

		for (int i = 0; i < 3; i ++) {
			uHeroTid [i] = packet._Reader.ReadUInt32 ();
		}

		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (battleGuildWarUI) {
			battleGuildWarUI.OpenReadyEnemyPcInfoWindow (nPcNo, uHeroTid);
		}

		return true;
	}

	public static bool GuildWarUnitSupportInfo(TcpSession session, PacketReader packet)
	{
		GuildTowerUnit[] guildTowerUnit = new GuildTowerUnit[8];

		long nPcNo = packet._Reader.ReadInt64 ();
		// The receive counts are stored on the guild manager, where GuildWarUnitSupportNtf also
		// overwrites them.
		GameMgr.Guild.ApplyUnitRcv                = packet._Reader.ReadSByte ();
		GameMgr.Guild.ApplyUnitRcvMax             = packet._Reader.ReadSByte ();
		sbyte byLevel = packet._Reader.ReadSByte ();

		for (byte I = 0; I < 8; ++I) {
			guildTowerUnit [I] = ReadGuildTowerUnit (packet);
		}

		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (battleGuildWarUI) {
			battleGuildWarUI.RefreshTowerUnits (guildTowerUnit);
			battleGuildWarUI.OpenApplyTowerUnitWindow (nPcNo, GameMgr.Guild.ApplyUnitRcv, GameMgr.Guild.ApplyUnitRcvMax, byLevel);
		}

		return true;
	}

	public static bool GuildWarUnitSupport(TcpSession session, PacketReader packet)
	{
		uint result = packet._Reader.ReadUInt32 ();

		// A zero result needs no action; every non-zero result is resolved by name below.
		if(result != 0)
		{
			string error = GetError (result);
			// 꽉찾다
			// 종류 다 받았다..
			// 정보 갱신하자...

			if(error.Equals("eErrGuildWar_UnitRcvMaxOver") ||
				error.Equals("eErrGuildWar_UnitRcvKindOver"))
			{

				// Both capacity errors re-request the support info so the window shows current
				// counts, and each then shows its own red notice.
				BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;

				if(battleGuildWarUI)
				{
					battleGuildWarUI.SendGuildWarUnitSupportInfo();
				}

			}

			if(error.Equals("eErrGuildWar_UnitRcvMaxOver"))
			{
				GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILD_REQARMY_FULL"), Color.red);
			}
			else if(error.Equals("eErrGuildWar_UnitRcvKindOver"))
			{
				GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILD_REQARMY_NOREQ"), Color.red);
			}

		}

		return true;
	}

	public static bool GuildWarUnitSupportNtf(TcpSession session, PacketReader packet)
	{
		// Target, sender, unit table ID, level and signed count, followed by the updated receive
		// counts.
		long nTargetPcNo = packet._Reader.ReadInt64 ();
		long nSenderPcNo = packet._Reader.ReadInt64 ();
		uint nTableID = packet._Reader.ReadUInt32 ();
		byte byLevel = packet._Reader.ReadByte ();
		sbyte tCount = packet._Reader.ReadSByte ();
		GameMgr.Guild.ApplyUnitRcv        = packet._Reader.ReadSByte ();
		GameMgr.Guild.ApplyUnitRcvMax     = packet._Reader.ReadSByte ();

		// 내가 상대에게 넣었을 경우
		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		// The support window is updated only while open; the receive counts above are stored
		// regardless.
		if (battleGuildWarUI && battleGuildWarUI.IsOpen ()) {
			GuildTowerUnit sUnit = new GuildTowerUnit ();

			sUnit._Cnt	= tCount;
			sUnit._Lv	= byLevel;
			sUnit._Tid	= nTableID;
			battleGuildWarUI.UpdateApplyTowerUnitWindow (nTargetPcNo, nSenderPcNo, GameMgr.Guild.ApplyUnitRcv, GameMgr.Guild.ApplyUnitRcvMax, sUnit);
		}
		return true;
	}

	public static bool GuildWarUnitRemove(TcpSession session, PacketReader packet)
	{
		return true;
	}

	public static bool GuildWarProgressOurMember(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		// Always two battle results, then the last player's result.
		GuildWarBattleSimpleResult[] simple = new GuildWarBattleSimpleResult[2];
		GuildWarBattleSimpleResult lastPlayer; 

		for (int I = 0; I < 2; ++I) {
			simple [I] = ReadGuildWarBattleSimpleResult (packet);
		}

		lastPlayer = ReadGuildWarBattleSimpleResult (packet);
		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (battleGuildWarUI) {
			battleGuildWarUI.OpenProgressOurPcInfoWindow (nPcNo, simple, lastPlayer);

		}



		return true;
	}

	public static bool GuildWarProgressEmemyMember(TcpSession session, PacketReader packet)
	{
		long nPcNo = packet._Reader.ReadInt64 ();

		float fDestroyRate = packet._Reader.ReadSingle ();
		string sPcNm = GetStringPacket (packet._Reader.ReadBytes (34));

		// The raid key is followed by always three hero IDs and three battle keys.
		ulong fromRaidKey = packet._Reader.ReadUInt64 ();
		uint[] arHeroID = new uint[3];

		for (int I = 0; I < 3; ++I) {
			arHeroID [I] = packet._Reader.ReadUInt32 ();
		}

		ulong[] arBattleInfoKey = new ulong[3];

		for (int I = 0; I < 3; ++I) {
			arBattleInfoKey [I] = packet._Reader.ReadUInt64 ();
		}

		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (battleGuildWarUI) {
			battleGuildWarUI.OpenProgressEnemyPcInfoWindow (nPcNo, arHeroID, arBattleInfoKey, fromRaidKey, sPcNm, fDestroyRate);
		}
		return true;
	}

	public static bool GuildWarHistory(TcpSession session, PacketReader packet)
	{
		// Score, ranking, wins and two averages replace the stored war totals before the history
		// list is read.
		GameMgr.Guild.GuildWarScore			= packet._Reader.ReadInt32 ();
		GameMgr.Guild.GuildWarRanking		= packet._Reader.ReadUInt32 ();
		GameMgr.Guild.GuildWarWin			= packet._Reader.ReadInt32 ();
		GameMgr.Guild.GuildWarParticipateRateAvg	= packet._Reader.ReadSingle (); // 참전율 평균
		GameMgr.Guild.GuildWarDestroyRateAvg		= packet._Reader.ReadSingle (); // 파괴율 평균

		byte cnt = packet._Reader.ReadByte ();

		GuildWarHistory[] historys = new GuildWarHistory[cnt];

		for (byte i = 0; i < cnt; ++i) {
			historys [i] = ReadGuildWarHistory (packet);
		}

		GameMgr.Guild.SetGuildWarHistory (historys);

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	public static bool GuildWarBattleHistory(TcpSession session, PacketReader packet)
	{
		byte cnt = packet._Reader.ReadByte ();

		GuildWarBattleHistory[] histories = new GuildWarBattleHistory[cnt];

		for (byte i = 0; i < cnt; ++i) {
			histories [i] = ReadGuildWarBattleHistory (packet);
		}

		GameMgr.Guild.SetGuildWarBattleHistory (histories);

		return true;
	}

	public static bool GuildWarResult(TcpSession session, PacketReader packet)
	{
		// The result is stored first, so the result window refresh reads the new value.
		GameMgr.Guild.CurGuildWarResult = ReadGuildWarResult (packet);

		BattleGuildWarUI gUi = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (gUi) {
			gUi.RefreshResultInfoWindow ();
		}

		return true;
	}

	public static bool GuildWarWinRewardInfo(TcpSession session, PacketReader packet)
	{
		ulong[] ulongs = new ulong[3];

		// Money Reward;

		for (int I = 0; I < 3; ++I) {
			// Always three money amounts, then one cash value, passed to the window's reward
			// refresh.
			ulongs [I] = packet._Reader.ReadUInt64 ();
		}

		uint cash = packet._Reader.ReadUInt32 ();

		BattleGuildWarUI gui = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		if (gui) {
			gui.RefreshRewardInfo (ulongs, cash);
		}
		return true;
	}

	public static bool GuildWarUnderAttack(TcpSession session, PacketReader packet)
	{
		byte state = packet._Reader.ReadByte ();

		long lAtkPcNo = packet._Reader.ReadInt64 ();
		long lDefPcNo = packet._Reader.ReadInt64 ();
		float fDestroyRate = packet._Reader.ReadSingle ();

		BattleGuildWarUI battleGuildWarUI = GameMgr.UI.Get ("UIBattleGuildWar") as BattleGuildWarUI;

		// Attacked marks the defender as under attack by the attacker. Attacking lowers the
		// attacker's remaining attack count. Defence clears the mark with -1, resets
		// m_bSendGuildWarBattleHistory and stores the new destroy rate.
		switch((GuildWarUnderAttackState)state)
		{
		case GuildWarUnderAttackState.Attacked: // 공격 당함
			{
				GuildWarMember member = GameMgr.Guild.GetGuildWarMember (lDefPcNo);

				if (member != null) {
					member._UnderAttackPcNo = lAtkPcNo;
				}

				if (battleGuildWarUI && battleGuildWarUI.IsOpen()) {
					battleGuildWarUI.RefreshBattleUIFx (true, lAtkPcNo, lDefPcNo);
				}
			}
			break;
		case GuildWarUnderAttackState.Attacking: // 공격 중
			{
				GameMgr.Guild.DiscountAttackCnt (lAtkPcNo);
			}
			break;
		case GuildWarUnderAttackState.Defence: // 거점 훼손율 변경 사항
			{
				GuildWarMember member = GameMgr.Guild.GetGuildWarMember (lDefPcNo);

				if (member != null) {
					member._UnderAttackPcNo = -1;
				}

				GameMgr.Guild.m_bSendGuildWarBattleHistory = false;
				GameMgr.Guild.SetDestroyPercent (lDefPcNo, fDestroyRate);

				if (battleGuildWarUI && battleGuildWarUI.IsOpen()) {


					battleGuildWarUI.RefreshGuildMemberDestroyPercent (lDefPcNo);

					battleGuildWarUI.RefreshBattleUIFx (false, lAtkPcNo, lDefPcNo);
				}

			}
			break;
		}
			
		return true;
	}

	public static bool GuildWarRewardInfo(TcpSession session, PacketReader packet)
	{
		// The reward object is created only if any of the three money amounts or the cash is above
		// zero; for example money 0, 0, 50 with cash 0 is enough.
		bool bResult = false;

		ulong[] arRewardMoney = new ulong[3];
		for (int I = 0; I < 3; ++I) {
			GameMgr.Guild.m_GuildWarRewardMoney[I] = packet._Reader.ReadUInt64 ();  
			if (GameMgr.Guild.m_GuildWarRewardMoney[I] > 0)
				bResult = true;
			
		}

		GameMgr.Guild.m_uGuildWarRewardCash = packet._Reader.ReadUInt32 ();
		if (GameMgr.Guild.m_uGuildWarRewardCash > 0)
			bResult = true;
		
		if(bResult)
			GameMgr.PcOwn.CreateGuildWarReward ();

		return true;
	}

	public static bool GuildWarRewardReceive(TcpSession session, PacketReader packet)
	{
		RewardInfo Reward = new RewardInfo ();
		for (int I = 0; I < 3; ++I) {
			Reward._Money [I] = packet._Reader.ReadUInt64 ();
		}

		Reward._Cash = packet._Reader.ReadUInt32 ();

		bool bGetReward = packet._Reader.ReadBoolean ();

		GameMgr.Gather.EndBattleReward (BattleType.GuildWar, Reward, bGetReward);

		// After a claimed reward the client asks for the reward info again, which
		// GuildWarRewardInfo handles.
		if (bGetReward)
			GameMgr.Network.SendGuildWarRewardInfo (2);

		return true;
	}


	/// <summary>
	/// Hero record, 22 bytes, with always four skill levels and the defence structure number at the
	/// end.
	/// </summary>
	public static  HeroInfo ReadHeroInfo(PacketReader packet)
	{
		HeroInfo heroInfo = new HeroInfo ();

		heroInfo._TID                 = packet._Reader.ReadUInt32 ();
		heroInfo._Lv                  = packet._Reader.ReadByte ();
		heroInfo._Piece               = packet._Reader.ReadUInt32 ();
		heroInfo._Sp                  = packet._Reader.ReadByte ();
		heroInfo._TotalSp             = packet._Reader.ReadByte ();
		heroInfo._State				  = packet._Reader.ReadByte ();
		heroInfo._RevivalTime		  = packet._Reader.ReadUInt32 ();

		for(int i = 0; i < 4; i++)
		{
			heroInfo._SkillLvs [i]    = packet._Reader.ReadByte ();
		}

		heroInfo._DefenceStructureNo  = packet._Reader.ReadUInt16 ();

		return heroInfo;
	}

	/// <summary>
	/// 영웅 정보 목록
	/// </summary>
	public static bool HeroList (TcpSession session, PacketReader packet)
	{
		byte listCnt = packet._Reader.ReadByte ();

		// Each listed hero goes through UpdateHeroInfo; the count byte allows up to 255 heroes.
		for (byte listIdx = 0; listIdx < listCnt; ++listIdx) {
			GameMgr.PcOwn.UpdateHeroInfo (ReadHeroInfo (packet));
		}

		// After hero data changes, every defence-hero structure and the hero structure recheck
		// their upgrade state; several hero handlers repeat this step.
		List<StructureBase> defenceList = GameMgr.PcOwn.GetStructuresByKind ((byte)StructureKind.DefenceHero);

		for (int i = 0, size_i = defenceList.Count; i < size_i; ++i) {
			StructureHeroDefence defenceStructure = defenceList [i] as StructureHeroDefence;
			defenceStructure.CheckUpgradable ();
		}
		StructureHero heroStructure = GameMgr.PcOwn.GetHeroStructure ();
		if (heroStructure) {
			heroStructure.CheckUpgradable ();
		}

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	/// <summary>
	/// 영웅 구매
	/// </summary>
	public static bool HeroBuy (TcpSession session, PacketReader packet)
	{
		uint heroTID = packet._Reader.ReadUInt32 ();

		HeroInfo heroInfo = GameMgr.PcOwn.GetHeroInfo (heroTID);

		// The buy window is told only when the hero is already known locally.
		if (heroInfo != null) {
			(GameMgr.UI.Get ("UIHeroList") as HeroListUI).RecvHeroBuy (heroInfo);
		}

		List<StructureBase> defenceList = GameMgr.PcOwn.GetStructuresByKind ((byte)StructureKind.DefenceHero);

		for (int i = 0, size_i = defenceList.Count; i < size_i; ++i) {
			StructureHeroDefence defenceStructure = defenceList [i] as StructureHeroDefence;
			defenceStructure.CheckUpgradable ();
		}
		StructureHero heroStructure = GameMgr.PcOwn.GetHeroStructure ();
		if (heroStructure) {
			heroStructure.CheckUpgradable ();
		}
		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	/// <summary>
	/// 유저 대표 영웅 설정
	/// </summary>
	public static bool HeroMainSet (TcpSession session, PacketReader packet)
	{
		uint heroTID = packet._Reader.ReadUInt32 ();

		GameMgr.PcOwn.ChangeMainHeroInfo (heroTID);

		MessageBox.Param param = new MessageBox.Param (
			"MSG_BOX_TITLE_LEADERHERO", 
			"MSG_BOX_CONTENTS_LEADERHERO_OK", 
			null, 
			MessageBox.MsgBoxStyle.Default,
			false);

		// A single button with no callback just closes the confirmation box.
		param += new MessageBox.ButtonInfo (null);
		GameMgr.Message.MessageBoxUI (param, false, true);

		GameMgr.UI.CloseWaitIndicator ();
		(GameMgr.UI.Get ("UIHeroList") as HeroListUI).UpdateHeroList ();
		return true;
	}

	/// <summary>
	/// 공격 영웅 설정 (캠프)
	/// </summary>
	public static bool HeroAttackSet (TcpSession session, PacketReader packet)
	{
		uint HeroTableID = packet._Reader.ReadUInt32 ();

		GameMgr.PcOwn.ChangeAtkHeroInfo (HeroTableID, true);

		List<StructureBase> defenceList = GameMgr.PcOwn.GetStructuresByKind ((byte)StructureKind.DefenceHero);

		for (int i = 0, size_i = defenceList.Count; i < size_i; ++i) {
			StructureHeroDefence defenceStructure = defenceList [i] as StructureHeroDefence;
			defenceStructure.CheckUpgradable ();
		}


		GameMgr.UI.CloseWaitIndicator ();

		// A non-zero ID completes setting an attack hero. ID 0 instead resumes the hero request
		// window through Callback_Start.
		if (HeroTableID != 0) {
			
			GameMgr.UI.Close ("UIHeroCamp");
			if (GameMgr.Tutorial.IsPlayTutorial (TutorialMgr.TutorialKind.AttackHero)) {
				GameMgr.Tutorial.SetAttackHeroSetStep (TutorialMgr.AttackHeroSetStep.AttackHeroSetEnd);
			}

			TableObjectData data = GameMgr.TableObject.Get (HeroTableID);

			if (data != null) {
				GameMgr.Indicator.SendIndicator (IndicatorType.Hero,
					(byte)1,
					data.Desc,
					IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv); 
			}


			// Attack hero state 0 schedules the train-unit notice with no delay, state 2 schedules
			// it with the revival time, and any other state cancels it.
			if (GameMgr.PcOwn.m_AtkHeroInfo._State == 0)
			{
				GameMgr.Notification.UpdateTrainUnit(true, 0);
			}
			else if (GameMgr.PcOwn.m_AtkHeroInfo._State == 2)
			{
				GameMgr.Notification.UpdateTrainUnit(true, (int)GameMgr.PcOwn.m_AtkHeroInfo._RevivalTime);
			}
			else
			{
				GameMgr.Notification.CancleTrainUnit();
			}
		} else {
			HeroRequestUI requestUI = GameMgr.UI.Get ("UIHeroRequest") as HeroRequestUI;

			if (requestUI != null) {
				requestUI.Callback_Start ();
			}
		}

		return true;
	}

	/// <summary>
	/// 방어 건물 영웅 설정
	/// </summary>
	public static bool HeroDefenceSet (TcpSession session, PacketReader packet)
	{
		ushort structureNo = packet._Reader.ReadUInt16 ();
		uint heroTID = packet._Reader.ReadUInt32 ();

		GameMgr.PcOwn.SetDefenceHero (structureNo, heroTID);

		List<StructureBase> defenceList = GameMgr.PcOwn.GetStructuresByKind ((byte)StructureKind.DefenceHero);

		for (int i = 0, size_i = defenceList.Count; i < size_i; ++i) {
			StructureHeroDefence defenceStructure = defenceList [i] as StructureHeroDefence;
			defenceStructure.CheckUpgradable ();
		}
		StructureHero heroStructure = GameMgr.PcOwn.GetHeroStructure ();
		if (heroStructure) {
			heroStructure.CheckUpgradable ();
		}

		GameMgr.UI.CloseWaitIndicator ();


		// As with the attack hero, a non-zero hero closes the defence window and hero 0 resumes
		// the request window.
		if (heroTID != 0) {
			GameMgr.UI.Close ("UIHeroDefence");
		} else {
			HeroRequestUI requestUI = GameMgr.UI.Get ("UIHeroRequest") as HeroRequestUI;

			if (requestUI != null) {
				requestUI.Callback_Start ();
			}
		}

		return true;
	}

	/// <summary>
	/// 영웅 정보 갱신
	/// </summary>
	public static bool HeroUpdate (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);

		GameMgr.PcOwn.UpdateHeroInfo (heroInfo);
		return true;
	}

	/// <summary>
	/// 영웅 파편 구매
	/// </summary>
	public static bool HeroBuyPiece (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);
		byte resourceType = packet._Reader.ReadByte ();
		uint resourceValue = packet._Reader.ReadUInt32 ();

		GameMgr.UI.CloseWaitIndicator ();
		GameMgr.PcOwn.UpdateHeroInfo (heroInfo);

		// Resource types below 5 overwrite that rune slot with the sent value; any other type
		// subtracts the value from the battle stone. For example, type 2 with 150 sets
		// CurrentRune[2] to 150, and type 5 with 30 takes 30 battle stones.
		if (resourceType < 5) {
			GameMgr.PcOwn.CurrentRune [resourceType] = resourceValue;
		} else { // 배틀스톤
			GameMgr.PcOwn.CurrentBattleStone [(int)BattleStoneType.Battle] -= resourceValue;
		}
		return true;
	}

	/// <summary>
	/// 영웅 부활 시작
	/// </summary>
	public static bool HeroRevivalStart (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);
		byte eResourceType = packet._Reader.ReadByte ();

		GameMgr.PcOwn.UpdateHeroInfo (heroInfo);

		// The hero camp refreshes its list, selection and revival display only while open.
		HeroCampUI heroCampUi = GameMgr.UI.Get ("UIHeroCamp") as HeroCampUI;

		if (heroCampUi && heroCampUi.IsOpen ()) {
			heroCampUi.UpdateHeroList ();
			heroCampUi.UpdateSelectHero ();
			heroCampUi.UpdateRevival ();
		}
		return true;
	}

	/// <summary>
	/// 영웅 부활 완료
	/// </summary>
	public static bool HeroRevivalEnd (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);
		bool bShowMessage = packet._Reader.ReadBoolean ();

		// This update passes true as the second argument, unlike the other hero updates in this
		// class.
		GameMgr.PcOwn.UpdateHeroInfo (heroInfo, true);

		HeroCampUI heroCampUi = GameMgr.UI.Get ("UIHeroCamp") as HeroCampUI;

		if (heroCampUi && heroCampUi.IsOpen ()) {
			heroCampUi.UpdateHeroList ();
			heroCampUi.UpdateSelectHero ();
			heroCampUi.UpdateRevival ();
		}

		BattleVersusUI battleVersus = GameMgr.UI.Get ("UIBattleVersus") as BattleVersusUI;

		if (null != battleVersus && battleVersus.IsOpen ()) {
			battleVersus.SetUnitList ();
		}

		BattleOccupationUI battleOccupationUI = GameMgr.UI.Get ("UIBattleOccupation") as BattleOccupationUI;

		if (null != battleOccupationUI && battleOccupationUI.IsOpen ()) {
			battleOccupationUI.RefreshArmyInfo ();
		}


		BattleGuildRaidUI battleGuildRaidUI = GameMgr.UI.Get ("UIBattleGuildRaid") as BattleGuildRaidUI;

		if (null != battleGuildRaidUI && battleGuildRaidUI.IsOpen ()) {
			battleGuildRaidUI.RefreshArmyInfo ();
		}
			
		TableObjectData data = GameMgr.TableObject.Get (heroInfo._TID);

		if (data != null) {
			GameMgr.Message.NoticeMessageUI (UIMgr.GetString ("MSG_HERO_REVIVE_COMPLETE", UIMgr.GetString (data.Name)));
		}

		// The train-unit notice is reset to zero delay only when the revived hero is the current
		// attack hero.
		if (GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == heroInfo._TID) {
			GameMgr.Notification.UpdateTrainUnit(true, 0);
		}
		GameMgr.Sound.PlaySoundUI (SoundMgr.SoundUIKind.HeroRevival);
		return true;
	}

	/// <summary>
	/// 영웅 부활 취소
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool HeroRevivalCancel (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);
		ulong[] resources = new ulong[3];

		// Always three refunded amounts, shown as a refund effect on the hero camp if it exists.
		for (int i = 0, size_i = resources.Length; i < size_i; ++i) {
			resources [i] = packet._Reader.ReadUInt64 ();
		}

		GameMgr.PcOwn.UpdateHeroInfo (heroInfo);

		StructureHeroCamp heroCamp = GameMgr.PcOwn.GetHeroCampStructure ();

		if (heroCamp) {
			heroCamp.ShowMoneyIconEffectRefund (resources);

		}

		GameMgr.Notification.CancleTrainUnit();
		return true;
	}

	/// <summary>
	/// 영웅 레벨 업그레이드
	/// </summary>
	public static bool HeroLevelUp (TcpSession session, PacketReader packet)
	{
		HeroInfo heroInfo = ReadHeroInfo (packet);

		GameMgr.PcOwn.UpdateHeroInfo (heroInfo);
		bool bRefreshMoney = packet._Reader.ReadBoolean ();

		HeroListUI heroListUi = GameMgr.UI.Get ("UIHeroList") as HeroListUI;

		if (heroListUi && heroListUi.IsOpen ()) {
			heroListUi.UpdateManageFrame (true);
		}

		GameMgr.UI.CloseWaitIndicator ();

		// The level-up indicator is sent only when the hero's table entry exists.
		TableObjectData data = GameMgr.TableObject.Get (heroInfo._TID);

		if (data != null) {
			GameMgr.Indicator.SendIndicator (IndicatorType.Hero, 
				(byte)2,
				IndicatorMgr.s_ParamString [6] + heroInfo._Lv, 
				data.Desc); 
		}

		return true;
	}


	/// <summary>
	/// Reward resource: hide flag, type, kind and a 64-bit value.
	/// </summary>
	public static HeroRequestRewardResource ReadHeroRequestRewardResource (PacketReader packet)
	{
		HeroRequestRewardResource info = new HeroRequestRewardResource ();

		info._Hide				= packet._Reader.ReadBoolean ();
		info._Type				= packet._Reader.ReadByte ();
		info._Kind				= packet._Reader.ReadByte ();
		info._Value				= packet._Reader.ReadUInt64 ();

		return info;
	}

	/// <summary>
	/// Always two normal rewards followed by one great reward.
	/// </summary>
	public static HeroRequestReward ReadHeroRequestReward (PacketReader packet)
	{
		HeroRequestReward info = new HeroRequestReward ();

		for (byte i = 0; i < 2; ++i) {
			info._Normal [i] = ReadHeroRequestRewardResource (packet);
		}

		info._Great				= ReadHeroRequestRewardResource (packet);

		return info;
	}

	/// <summary>
	/// Hero request record, 18 bytes: table ID, occupation ID, state, remaining time, hero ID and
	/// result.
	/// </summary>
	public static HeroRequest ReadHeroRequest (PacketReader packet)
	{
		HeroRequest info = new HeroRequest ();

		info._Tid				= packet._Reader.ReadUInt32 ();
		info._OccupationTid		= packet._Reader.ReadUInt32 ();
		info._State				= packet._Reader.ReadByte ();
		info._RemainTimeSec		= packet._Reader.ReadUInt32 ();
		info._HeroTid			= packet._Reader.ReadUInt32 ();
		info._Result			= packet._Reader.ReadByte ();

		return info;
	}

	/// <summary>
	/// Unlike the other Read helpers, this one also drives the UI: after reading, it closes the
	/// wait indicator and either shows the request's dialog first or opens the request window
	/// directly.
	/// </summary>
	public static HeroRequestEx ReadHeroRequestEx (PacketReader packet)
	{
		HeroRequest info = new HeroRequest ();

		info = ReadHeroRequest (packet);

		HeroRequestEx infoEx = new HeroRequestEx ();

		infoEx.CopyMember (info);

		infoEx._Reward = ReadHeroRequestReward (packet);

		GameMgr.UI.CloseWaitIndicator ();

		bool canIAddRequest = GameMgr.PcOwn.CanIAddRequest ();

		bool isShowHeroRequestDialog = GameMgr.GameCommon.IsShowHeroRequestDialog (info._OccupationTid, info._Tid);

		HeroRequestUI heroRequestUI = GameMgr.UI.Get ("UIHeroRequest") as HeroRequestUI;

		// Nothing is shown unless the request window exists and the request's table entry is
		// found. A missing dialog entry switches off the dialog route.
		if (heroRequestUI != null && GameMgr.TableHeroRequest.Get(info._Tid) != null) {
			TableHeroRequestData requestData = GameMgr.TableHeroRequest.Get (info._Tid);
			TableDialogData dialogData = GameMgr.TableDialog.Get(requestData.DialogTID);
			if ( dialogData == null )
			{
				isShowHeroRequestDialog = false;
			}

			if(isShowHeroRequestDialog) {
				// Dialog route: the window is primed with SettingInfo and opened by the dialog's
				// end callback, and the request list is updated with both flags false.
				heroRequestUI.SettingInfo (info, infoEx._Reward, canIAddRequest);

				GameMgr.UI.Open ("UIDialog", new object[] {
					requestData.DialogTID,
					new DialogUI.CB_DialogEnd(heroRequestUI.OpenUI),
					string.Empty,
					false,
					true
				});

                GameMgr.GameCommon.UpdateRequestList(info, false, false);
			} else {
				// Direct route: a Started request reopens with the remaining time stored for it
				// locally; other states pass 0.
				uint nRemainTimeSec = (info._State == (byte)RequestState.Started) ? GameMgr.PcOwn.GetHereRequestInfo (info._Tid)._RemainTimeSec : 0;
				heroRequestUI.Open (info, infoEx._Reward, canIAddRequest, nRemainTimeSec);
			}
		}

		return infoEx;
	}

	public static bool HeroRequestList(TcpSession session, PacketReader packet)
	{
		byte byCnt = packet._Reader.ReadByte ();
        HeroRequest[] Array = new HeroRequest[byCnt];
		for (byte i = 0; i < byCnt; ++i) {
			Array [i] = ReadHeroRequest (packet);
		}


		GameMgr.UI.CloseWaitIndicator ();

		// Contents option 345 decides whether the hire request system runs. When it is off, the
		// list has already been read and is dropped.
		bool useHireRequestSystem = Convert.ToBoolean (GameMgr.GameOption.GetContentsOption (345));
		if (useHireRequestSystem == false) return true;

        // Only a list that IsNewRequestList reports as new replaces the stored requests, and the
        // dictionary is emptied first.
        bool IsNewRequestList = GameMgr.GameCommon.IsNewRequestList(Array);
        if (IsNewRequestList)
		{
			if (GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count > 0) {
                // 영웅 요청 다시 받는중임(각 체험성 발생)
				GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Clear ();
			}
			for (int i = 0; i < byCnt; ++i)
			{
                // 영웅 요청 정보 리스트 저장시킴.
                GameMgr.PcOwn.SetHeroRequestListItem(Array[i]);

                // 새로운 영웅요청이 들어오면, 알림 추가함.
                bool isStarted = (Array[i]._State == 0) ? true : false;
                // Each stored request is reported to UpdateRequestList with true when its _State
                // is 0.
                GameMgr.GameCommon.UpdateRequestList(Array[i], isStarted, false);
			}


            // 모든 정보를 새로안다음 UI 갱신한다.
            BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
            if (battleOccupationUI != null) {
                // Each request's occupation row is refreshed in the occupation window; without
                // that window an error is logged instead.
                for (int k = 0; k < byCnt; k++) {
                    battleOccupationUI.UpdateRequestInfo(Array[k]._OccupationTid);
                }
            }
            else {
                Debug.LogError("[ERROR] HeroRequestStart battleOccupationUI NULL");
            }
            
		}
		return true;
	}

	public static bool HeroRequestEx(TcpSession session, PacketReader packet)
	{
		HeroRequestEx Info = ReadHeroRequestEx (packet);
		return true;
	}

	public static bool HeroRequestStart(TcpSession session, PacketReader packet)
	{
		HeroRequest requestinfo = ReadHeroRequest (packet);

		GameMgr.UI.CloseWaitIndicator ();

		// The new state is stored before the notice and the occupation refresh, so both see the
		// started request.
		GameMgr.PcOwn.UpdateRequestState (requestinfo);

		GameMgr.Message.NoticeMessageUI (
			UIMgr.GetString ("&(UI_HEROQUEST_REQUESTSTART)")
		);
		
        // 점령지 인포에 갱신
        BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        if (battleOccupationUI != null) {
            battleOccupationUI.UpdateRequestInfo(requestinfo._OccupationTid);
        }
        else {
            Debug.LogError("[ERROR] HeroRequestStart battleOccupationUI NULL");
        }


        
        // CheckHeroRequestNotice runs at the end of the start, cancel and reward handlers, after
        // the stored requests have changed.
        HeroRequestUI.CheckHeroRequestNotice();

		return true;
	}

	public static bool HeroRequestCancel(TcpSession session, PacketReader packet)
	{
		uint tid = packet._Reader.ReadUInt32 ();

		GameMgr.UI.CloseWaitIndicator ();

		HeroRequest heroReqInfo = GameMgr.PcOwn.GetHereRequestInfo (tid);

		if (heroReqInfo != null) {
			// The stored request is replaced by a reset copy that keeps only its table and
			// occupation IDs, so the slot returns to state 0 with no hero, time or result.
			HeroRequest temp = new HeroRequest ();

			temp._Tid = heroReqInfo._Tid;
			temp._OccupationTid = heroReqInfo._OccupationTid;
			temp._HeroTid = 0;
			temp._RemainTimeSec = 0;
			temp._Result = 0;
			temp._State = 0;

			GameMgr.PcOwn.UpdateRequestState (temp);
            
            // 점령지 인포에 갱신
            BattleOccupationUI battleOccupationUI = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
            if (battleOccupationUI != null) {
                battleOccupationUI.UpdateRequestInfo(heroReqInfo._OccupationTid);
            }

        }

        HeroRequestUI.CheckHeroRequestNotice();

		return true;
	}

	public static bool HeroRequestRewardReceive(TcpSession session, PacketReader packet)
	{
		uint tid = packet._Reader.ReadUInt32 ();

		GameMgr.UI.CloseWaitIndicator ();

		// The request is fetched before RemoveRequest, so its occupation ID and record are still
		// available for the UI refresh and UpdateRequestList below.
		HeroRequest heroReqInfo = GameMgr.PcOwn.GetHereRequestInfo (tid);

		GameMgr.PcOwn.RemoveRequest (tid);

		BattleOccupationUI battleOccupationUI = GameMgr.UI.Get ("UIBattleOccupation") as BattleOccupationUI;

		if (battleOccupationUI != null) {
			battleOccupationUI.UpdateRequestInfo (heroReqInfo._OccupationTid);
		} else {
			Debug.LogError ("[ERROR] HeroRequestStart battleOccupationUI NULL");
		}
			
        // 알림 갱신. 영웅 요청이 완료되면, 알림도 또 다시 갱신해야함.
        GameMgr.GameCommon.UpdateRequestList(heroReqInfo, false, true);
        HeroRequestUI.CheckHeroRequestNotice();

		return true;
	}

	public static bool ItemListInfo(TcpSession session, PacketReader packet)
	{

		return true;
	}



	/// <summary>
	/// Gift record, 210 bytes: type, kind, value, source, and 100-byte icon and name fields.
	/// </summary>
	private static GiftInfo ReadGiftInfo (PacketReader packet)
	{
		GiftInfo info = new GiftInfo ();

		info._Type      = packet._Reader.ReadByte ();
		info._Kind      = packet._Reader.ReadUInt32 ();
		info._Value     = packet._Reader.ReadUInt32 ();
		info._FromType  = packet._Reader.ReadByte ();
		info._Icon		= GetStringPacket (packet._Reader.ReadBytes (100));
		info._Name 		= GetStringPacket (packet._Reader.ReadBytes (100));

		return info;
	}


	/// <summary>
	/// Mail record, 456 bytes: number, type, delete countdown, expiry byte, a 34-byte sender, a
	/// 202-byte body and the embedded gift.
	/// </summary>
	private static MailInfo ReadMailInfo (PacketReader packet)
	{
		MailInfo info = new MailInfo ();

		info._MailNo			= packet._Reader.ReadUInt32 ();
		info._Type				= packet._Reader.ReadByte ();
		info._DeleteRemainTime	= packet._Reader.ReadUInt32 ();
		info._IsExpiredMail		= packet._Reader.ReadByte ();
		info._Sender			= GetStringPacket (packet._Reader.ReadBytes (34));
		info._Context			= GetStringPacket (packet._Reader.ReadBytes (202));
		info._GiftInfo          = ReadGiftInfo (packet);

		return info;
	}

	/// <summary>
	/// Notice record: type, a 34-byte sender, a 64-byte title and a 512-byte body.
	/// </summary>
	private static NoticeInfo ReaNoticeInfo (PacketReader packet)
	{
		NoticeInfo info = new NoticeInfo ();

		info._Type			= packet._Reader.ReadByte ();
		info._Sender		= GetStringPacket (packet._Reader.ReadBytes (34));
		info._Titie			= GetStringPacket (packet._Reader.ReadBytes (64));
		info._Context		= GetStringPacket (packet._Reader.ReadBytes (512));

		return info;
	}

	public static bool MailListInfo (TcpSession session, PacketReader packet)
	{
		// The full list replaces the map, and the count byte caps it at 255 mails.
		byte byMailCount = packet._Reader.ReadByte ();
		GameMgr.PcOwn.m_MailInfoMap.Clear();

		MailInfo[] tempArray = new MailInfo[byMailCount];

		for (int i = 0; i < byMailCount; i ++) {
			tempArray [i] = ReadMailInfo (packet);
            
            // 아이템 메일은 다시 리스트에 넣어서 재가공한다.
            GameMgr.PcOwn.AddMailInfo (tempArray [i], false);
		}

		GameMgr.ProcGame.m_MainUI.RefreshNewMailPopup ();

		return true;
	}

	public static bool MailArrive(TcpSession session, PacketReader packet)
	{
		MailInfo info = ReadMailInfo (packet);

		// A mail number already in the map is logged and not added again, but the rest of the
		// handler still runs.
		if (GameMgr.PcOwn.m_MailInfoMap.ContainsKey (info._MailNo)) {
			Debug.LogError ("MailArrive Same MailNo");
		} else {
			GameMgr.PcOwn.AddMailInfo (info, true);
		}
	                          
		// Mail types 3 and 4 trigger the cash-shop indicator with the gift name and an analytics
		// "Purchase" event carrying the last IAP purchase as JSON.
		if (info._Type == 3 || info._Type == 4) {
			GameMgr.Indicator.SendIndicator (IndicatorType.CashShop,
				(byte)0,
				UIMgr.GetString (info._GiftInfo._Name));
			GameMgr.Indicator.KochavaEvent ("Purchase", JsonUtility.ToJson (GameMgr.IAP.mItemBuy));
		}

		GameMgr.ProcGame.m_MainUI.RefreshNewMailPopup ();
		return true;
	}

	public static bool MailReceipt(TcpSession session, PacketReader packet)
	{
		uint state = packet._Reader.ReadUInt32 ();
		uint mailNo = packet._Reader.ReadUInt32 ();

		string sError = GetError (state);

		bool bExipred = false;
			
		// Only the already-deleted error is shown, as a box plus the expired flag; the mail window
		// is told about the mail in every case.
		if (sError.Equals ("eErrMail_AlreadyDeleted")) {

			MessageBox.Param param = new MessageBox.Param (
				                        UIMgr.GetString ("&(UI_WORD_ERROR)"),
				                        UIMgr.GetString ("MSG_BOX_MAIL_TIMEOVER_ERROR"),
				                        null, 
				                        MessageBox.MsgBoxStyle.Default, 
				                        true);

			param += new MessageBox.ButtonInfo (null);
			GameMgr.Message.MessageBoxUI (param, false, true);

			bExipred = true;
		}

		MailUI mailUI = GameMgr.UI.Get ("UIMail") as MailUI;

		if (mailUI) {
			mailUI.RecvMailReceipt (mailNo, bExipred);
		}

		GameMgr.ProcGame.m_MainUI.RefreshNewMailPopup ();
		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}



	/// <summary>
	/// PC pc정보
	/// </summary>
	/// <returns>read pc info</returns>
	private static PcBaseInfo ReadPcInfo (PacketReader packet)
	{
		// PC record, 181 bytes: number, race, a 34-byte name, level, experience, two hero IDs,
		// four trophies, rank, cash, three money and three maximums, five runes, two battle
		// stones, five ancient items and the publisher character number.
		PcBaseInfo info = new PcBaseInfo ();

		info._PcNo               	= packet._Reader.ReadInt64 ();
		info._Race					= packet._Reader.ReadByte ();
		info._Name                  = GetStringPacket(packet._Reader.ReadBytes(34));

		info._LV                  	= packet._Reader.ReadByte ();
		info._Exp                  	= packet._Reader.ReadInt32 ();

		info._AttackHeroTID 		= packet._Reader.ReadUInt32 ();
		info._MainHeroTID			= packet._Reader.ReadUInt32 ();

		for (int i = 0; i < 4; i++)
			info._Trophy[i]           = packet._Reader.ReadInt32 ();

		info._Rank                   = packet._Reader.ReadByte ();

		info._Cash                  = packet._Reader.ReadUInt32 ();

		for (int i = 0; i < 3; i++)
			info._Money[i]           = packet._Reader.ReadUInt64 ();

		for (int i = 0; i < 3; i++)
			info._MoneyMax[i]        = packet._Reader.ReadUInt64 ();

		for (int I = 0; I < 5; ++I) {
			info._Rune [I]			  = packet._Reader.ReadUInt32 ();
		}

		for (int I = 0; I < 2; ++I) {
			info._BattleStone[I]      = packet._Reader.ReadUInt32 ();
		}

		for (int I = 0; I < 5; ++I) {
			info._AncientItem[I]      = packet._Reader.ReadUInt32 ();
		}

		info._PublisherCharNo		= packet._Reader.ReadInt64 ();
		

		return info;
	}


	/// <summary>
	/// 업그레이드 정보
	/// </summary>
	/// <returns>read upgrade object</returns>
	public static ObjectHeader ReadUpgradeObject (PacketReader packet)
	{
		// Upgrade object: table ID and level, 5 bytes.
		ObjectHeader info = new ObjectHeader ();

		info._TID           = packet._Reader.ReadUInt32 ();
		info._Lv            = packet._Reader.ReadByte ();

		return info;
	}

	/// <summary>
	/// Always 30 objects after the count byte, 151 bytes, whatever _ObjectCnt says.
	/// </summary>
	public static UpgradeBase ReadUpgradeBase (PacketReader packet)
	{
		UpgradeBase base_info = new UpgradeBase ();

		base_info._ObjectCnt = packet._Reader.ReadByte ();

		for (int i = 0; i < 30; i++) {
			base_info._Object [i] = ReadUpgradeObject (packet);
		}

		return base_info;
	}
		

	/// <summary>
	/// Always three UpgradeBase blocks, 453 bytes.
	/// </summary>
	public static UpgradeInfo ReadUpgradeInfo (PacketReader packet)
	{
		UpgradeInfo info = new UpgradeInfo ();

		info._Info = new UpgradeBase[3];

		for (int i = 0; i < 3; i++) {
			info._Info [i] = ReadUpgradeBase (packet);
		}

		return info;
	}

    /// <summary>
    /// Reward record, 88 bytes: cash, three money, five runes, battle stone, experience, medal,
    /// hero piece ID and count, and five ancient items.
    /// </summary>
    public static RewardInfo ReadRewardInfo(PacketReader packet)
	{
		RewardInfo reward = new RewardInfo ();

		reward._Cash    = packet._Reader.ReadUInt32();

		for (int i = 0; i < 3; i++) {
			reward._Money[i] = packet._Reader.ReadUInt64();	
		}

		for (int i = 0; i < 5; i ++)  {
			reward._Rune[i] = packet._Reader.ReadUInt32();
		}

		reward._BattleStone = packet._Reader.ReadUInt32();
		reward._Exp         = packet._Reader.ReadInt32();
            reward._Medal       = packet._Reader.ReadInt32();

		reward._HeroPieceTID = packet._Reader.ReadUInt32();
		reward._HeroPieceCnt = packet._Reader.ReadUInt32();

		for (int i = 0; i < 5; i ++)  {
			reward._AncientItem[i] = packet._Reader.ReadUInt32();
		}

		return reward;
	}

	/// <summary>
	/// Reward box: one type byte ahead of the 88-byte reward.
	/// </summary>
	static RewardBoxInfo ReadRewardBoxInfo (PacketReader packet)
	{
		RewardBoxInfo reward = new RewardBoxInfo ();

		reward._Type			= packet._Reader.ReadByte ();
		reward._Reward			= ReadRewardInfo (packet);

		return reward;
	}


	/// <summary>
	/// Attendance event period: table ID and start and end FILETIMEs.
	/// </summary>
	public static GMToolAttendanceEventBase ReadGMToolAttendanceEventBase (PacketReader packet)
	{
		GMToolAttendanceEventBase info = new GMToolAttendanceEventBase ();

		info._Tid				= packet._Reader.ReadUInt32 ();
		info._StartDate			= ReadFileTime (packet);
		info._EndDate			= ReadFileTime (packet);

		return info;
	}

	/// <summary>
	/// Attendance reward for one day: table ID, day, shop ID and a 210-byte gift.
	/// </summary>
	public static GMToolAttendanceEventReward ReadGMToolAttendanceEventReward (PacketReader packet)
	{
		GMToolAttendanceEventReward info = new GMToolAttendanceEventReward ();

		info._Tid				= packet._Reader.ReadUInt32 ();
		info._Day				= packet._Reader.ReadByte ();
		info._ShopTid			= packet._Reader.ReadUInt32 ();
		info._Gift				= ReadGiftInfo (packet);

		return info;
	}

	public static PcSeasonInfo ReadPcSeasonInfo (PacketReader packet)
	{
		PcSeasonInfo info = new PcSeasonInfo ();

		info._RemainSeasonTimeSec   = packet._Reader.ReadUInt64 ();

		return info;
	}


	/// <summary>
	/// PC 목록 (캐릭터 선택창에 출력할 게임 초기 정보)
	/// </summary>
	public static bool PcList(TcpSession session, PacketReader packet)
	{
		// m_FirstCreatePc starts true and is cleared by the first of the four slots whose _PcNo is
		// not -1, so it stays true only when every slot is empty.
		GameMgr.Proc.m_TempProcInfo.m_FirstCreatePc = true;
		GameMgr.Proc.m_TempProcInfo.m_PcBaseInfoList.Clear();

		for (int i = 0; i < 4; i++) {
			PcBaseInfo pcBaseInfo = ReadPcInfo(packet);
			// Slots with _PcNo -1 are skipped, but all four 181-byte records are always read.
			if(pcBaseInfo._PcNo != -1)
			{
				GameMgr.Proc.AddPcBaseInfo (pcBaseInfo);
				GameMgr.Proc.m_TempProcInfo.m_FirstCreatePc = false;
			}
		}

		// With m_RequestPcInfoList set, the list is an in-game refresh: the flag is consumed,
		// tutorials are rechecked and login is marked complete. Otherwise the client moves to race
		// creation.
		if(GameMgr.Proc.m_TempProcInfo.m_RequestPcInfoList)
		{
			GameMgr.Proc.m_TempProcInfo.m_RequestPcInfoList = false;

			GameMgr.Tutorial.ReserveTutorialCheck (TutorialMgr.TutorialType.CreateCharacter, 0);
			GameMgr.Tutorial.ReserveTutorialCheck (TutorialMgr.TutorialType.PcLevel, GameMgr.PcOwn.PcLv);

			StructureHall structure_hall = GameMgr.PcOwn.GetHallStructure();
			if (structure_hall) {
				GameMgr.Tutorial.ReserveTutorialCheck (TutorialMgr.TutorialType.HallLevel,
					structure_hall.m_Info._Lv);
			}

			GameMgr.ProcGame.AfterLoginTime = 0;
			GameMgr.Proc.m_TempProcInfo.m_LoginComplete = true;
		}
		else
		{
			GameMgr.Proc.ReserveNextProc<ProcRaceCreate>(ProcBase.Type.RaceCreate);
		}

		return true;
	}

	public static bool PcTotalInfo(TcpSession session, PacketReader packet)
	{
        LogMgr.Message("ReceiveGame+Pc", "PcTotalInfo");
		// Returns false before reading when entering the game is not allowed.
		if(!GameMgr.Proc.EnableEnterGameProc())
		{
			return false;
		}

		// The same PacketReader is kept in m_PacketPcDetailInfo before ReadPcInfo reads the base
		// info from it.
		GameMgr.Proc.m_TempProcInfo.m_PacketPcDetailInfo = packet;

		GameMgr.Proc.SetPcBaseInfo (ReadPcInfo (packet));
		GameMgr.Auth.SelectRace (GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._PublisherCharNo);

		// Pc 정보 받으면, 바로 로딩을 시작합니다.

		if (GameMgr.Connection.IsReconnect) {
			// Reconnect takes priority. Otherwise the flag left by AccountSNSLogin selects the
			// other-device load and is cleared here; in every other case the game process is
			// reserved.
			GameMgr.Proc.StartCoroutine (GameMgr.Proc.ReconnectLoading (ProcBase.Type.Game));
		} else if (GameMgr.Auth.m_LoadFromOtherDevice) {
			GameMgr.Proc.StartCoroutine (GameMgr.Proc.LoadFromOtherDevice (ProcBase.Type.Game));
			GameMgr.Auth.m_LoadFromOtherDevice = false;
		} else {
			GameMgr.Proc.ReserveNextProc<ProcGame> (ProcBase.Type.Game);
		}

		return true;
	}


	/// <summary>
	/// 유저 생성 패킷
	/// </summary>
	/// <returns>유저 생성 완료</returns>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool PcCreate(TcpSession session, PacketReader packet)
	{
		PcBaseInfo pcInfo = ReadPcInfo (packet);

		RaceCreateUI raceCreateUI = GameMgr.UI.Get ("UIRaceCreate") as RaceCreateUI;

		if (raceCreateUI != null) {
			raceCreateUI.RecvPcCreate (pcInfo);
		}

		// For a first character, the race is selected straight away when the create window says it
		// can start. Later characters only send the race indicator.
		if (GameMgr.Proc.m_TempProcInfo.m_FirstCreatePc) {
			if (raceCreateUI && raceCreateUI.CanStart (pcInfo._Race)) {
				GameMgr.Network.SendAccountPlayRaceSelect (2,pcInfo._Race,false);
			}
		} else {
			GameMgr.Indicator.SendIndicator (IndicatorType.Race,
				(byte)2,
				((RaceType)pcInfo._Race).ToString(),
                IndicatorMgr.s_ParamString [0] + pcInfo._LV); 
		}

		GameMgr.Indicator.SendIndicator (IndicatorType.Funnel,
			(byte)2,
			(long)0);

		GameMgr.Indicator.SendIndicator (IndicatorType.Funnel,
			(byte)1,
			((RaceType)pcInfo._Race).ToString());

		GameMgr.Indicator.KochavaEvent ("종족생성", pcInfo._Name);

		return true;
	}

	/// <summary>
	/// 유저 삭제 패킷
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>

	public static bool PcDelete(TcpSession session, PacketReader packet)
	{

		// No payload; the create window removes the character if it exists.
		RaceCreateUI raceCreateUI = GameMgr.UI.Get ("UIRaceCreate") as RaceCreateUI;

		if (raceCreateUI != null) {
			raceCreateUI.DeletePc ();
		}

		return true;
	}


	/// <summary>
	/// 경험치 변경
	/// </summary>
	public static bool PcExp(TcpSession session, PacketReader packet)
	{
		int nExp = packet._Reader.ReadInt32();

		// The stored experience is replaced, not added to, before the main screen refresh.
		GameMgr.PcOwn.Exp = nExp;

		GameMgr.ProcGame.m_MainUI.RefreshExp ();
		return true;
	}
			
	/// <summary>
	/// 레벨 업
	/// </summary>
	public static bool PcLevelUp(TcpSession session, PacketReader packet)
	{
		byte level = packet._Reader.ReadByte();

		// Level-up bookkeeping runs before the tutorial check, which receives the new level.
		GameMgr.PcOwn.PcLevelup (level);

		GameMgr.Tutorial.ReserveTutorialCheck (TutorialMgr.TutorialType.PcLevel, level);

		GameMgr.Indicator.SendIndicator (IndicatorType.AccountLevel,
			(byte)0,
			GameMgr.PcOwn.Race.ToString(),
			IndicatorMgr.s_ParamString [0] + level); 
		return true;
	}

	/// <summary>
	/// 종족 유닛 업그레이드 결과
	/// </summary>
	public static bool PcUpgrade(TcpSession session, PacketReader packet)
	{
		byte upgradeType = packet._Reader.ReadByte();
		ObjectHeader upgradeObj = ReadUpgradeObject (packet);

		// The type byte selects which upgrade slot receives the 5-byte object.
		GameMgr.PcOwn.SetUpgradeInfo ((UpgradeType)upgradeType, upgradeObj);
		return true;
	}

	/// <summary>
	/// 종족 유닛 업그레이드 목록 - [ 재접속시에만 한번 전송]
	/// </summary>
	public static bool PcUpgradeList(TcpSession session, PacketReader packet)
	{
		// The whole upgrade info, three 151-byte blocks, replaces the stored object.
		GameMgr.PcOwn.m_UpgradeInfo = ReadUpgradeInfo (packet);

		return true;
	}

	/// <summary>
	/// 유저 화폐 정보
	/// </summary>

	public static bool PcMoney(TcpSession session, PacketReader packet)
	{
		// Current and maximum amounts for three currencies, current first.
		ulong[] nCurrent = new ulong[3];
		for (int i = 0; i < 3; i ++)
			nCurrent[i] = packet._Reader.ReadUInt64();

		ulong[] nMax = new ulong[3];
		for (int i = 0; i < 3; i ++)
			nMax[i] = packet._Reader.ReadUInt64();

		// The chained assignment gives m_LastMoney the nCurrent array itself; the same array is
		// passed to the CurrentMoney setter.
		GameMgr.InGameOption.m_LastMoney = GameMgr.PcOwn.CurrentMoney = nCurrent;
		GameMgr.PcOwn.MaxMoney = nMax;

		// The money display is refreshed only while the main UI object is active; OnChangeMoney
		// listeners are notified regardless.
		if (GameMgr.ProcGame.m_MainUI.gameObject.activeInHierarchy) {
			GameMgr.ProcGame.m_MainUI.RefreshMoney (true);
		}

		if (Singleton<GameMgr>.Instance.OnChangeMoney != null) {
			Singleton<GameMgr>.Instance.OnChangeMoney.Invoke ();
		}

		return true;
	}
	/// <summary>
	/// 유저 트로피 정보
	/// </summary>
	public static bool PcTrophy(TcpSession session, PacketReader packet)
	{
		int[] nTrophy = new int[4];

		for (int i = 0; i < 4; i++)
		{
			// Four trophy values are written into the existing CurrentTrophy array, one per index.
			nTrophy[i] = packet._Reader.ReadInt32 ();
			GameMgr.PcOwn.CurrentTrophy [i] = nTrophy [i];
		}

		GameMgr.ProcGame.m_MainUI.RefeshTrophy ();
		return true;
	}

	/// <summary>
	/// 유저 룬 정보
	/// </summary>

	public static bool PcRune(TcpSession session, PacketReader packet)
	{
		uint[] nRune = new uint[5];

		for (int i = 0; i < 5; i++)
			nRune[i] = packet._Reader.ReadUInt32 ();

		// As with money, m_LastRune receives the new nRune array itself.
		GameMgr.InGameOption.m_LastRune = GameMgr.PcOwn.CurrentRune = nRune;

		return true;
	}

	/// <summary>
	/// 유저 배틀스톤 정보
	/// </summary>

	public static bool PcBattleStone(TcpSession session, PacketReader packet)
	{
		uint[] nBattleStone = new uint[2];

		for(int i = 0; i < 2; i ++)
		{
			nBattleStone [i] = packet._Reader.ReadUInt32 ();
		}

		// Battle stones are copied element by element into the existing array, while runes and
		// money are assigned a new array.
		for (int i = 0; i < 2; ++i)
			GameMgr.PcOwn.CurrentBattleStone [i] = nBattleStone [i];

		if (Singleton<GameMgr>.Instance.OnChangeBattleStone != null) {
			Singleton<GameMgr>.Instance.OnChangeBattleStone.Invoke ();
		}

		return true;
	}

	/// <summary>
	/// 유저 리그 변경
	/// </summary>
	public static bool PcRank(TcpSession session, PacketReader packet)
	{
		byte byPreValue = packet._Reader.ReadByte();
		byte modifyValue = packet._Reader.ReadByte();

		// The league box appears only when the rank actually changes; the stored rank and the main
		// screen update in every case.
		if (byPreValue != modifyValue) {
			MessageBox.Param param = new MessageBox.RankChangeParam (
				"&(UI_LEAGUE_ENTER_TITLE)",
				string.Empty,
				null,
				modifyValue);

			param += new MessageBox.ButtonInfo (null, UIMgr.GetString ("&(COMMON_CLOSE)"));
			GameMgr.Message.MessageBoxUI (param, false, true);
		}
			
		GameMgr.PcOwn.Rank = modifyValue;
		GameMgr.ProcGame.m_MainUI.RefeshRank ();
		return true;
	}

	/// <summary>
	/// 리그 보상
	/// </summary>
	public static bool PcRankReward(TcpSession session, PacketReader packet)
	{
		RewardInfo Reward = new RewardInfo ();

		Reward = ReadRewardInfo (packet);

		bool bGetReward = packet._Reader.ReadBoolean ();

		// The reward and flag go to EndBattleReward under the UserVSUser mode.
		GameMgr.Gather.EndBattleReward (BattleType.UserVSUser,Reward, bGetReward);
		return true;
	}

	/// <summary>
	/// 출첵수
	/// </summary>
	public static bool PcAttendance(TcpSession session, PacketReader packet)
	{
		GameMgr.PcOwn.m_AttendanceCnt = packet._Reader.ReadUInt32 ();

		return true;
	}

	public static bool PcRewardExist(TcpSession session, PacketReader packet)
	{
		// Always twelve existence flags, one per m_BattleReward slot in order.
		for (int i = 0; i < 12; i ++)
			GameMgr.PcOwn.m_BattleReward [i].IsExist = packet._Reader.ReadBoolean ();

		return true;
	}

	/// <summary>
	/// PC 리그 정보
	/// </summary>
	public static bool PcLeagueUpdate(TcpSession session, PacketReader packet)
	{
		return true;
	}

	/// <summary>
	/// 유저 닉네임 변경 성공
	/// </summary>
	public static bool PcUpdateName(TcpSession session, PacketReader packet)
	{
		// The PC info object only carries the number and the 34-byte name to RecvPcUpdateName.
		PcBaseInfo pcInfo = new PcBaseInfo ();

		pcInfo._PcNo = packet._Reader.ReadInt64 ();
		pcInfo._Name = GetStringPacket (packet._Reader.ReadBytes (34));

		GameMgr.PcOwn.RecvPcUpdateName (pcInfo._PcNo, pcInfo._Name);

		return true;
	}

	public static bool PcAttendanceEventInfo(TcpSession session, PacketReader packet)
	{
		// Reads the day, a received flag, the event period and always seven daily rewards.
		byte day = packet._Reader.ReadByte();
		bool receive = packet._Reader.ReadBoolean ();
		GMToolAttendanceEventBase baseInfo = ReadGMToolAttendanceEventBase (packet);
		GMToolAttendanceEventReward[] eventReward = new GMToolAttendanceEventReward[7];

		for (int i = 0; i < 7; ++i) {
			eventReward [i] = ReadGMToolAttendanceEventReward (packet);
		}

		// 출석 완료 정보 갱신함..
		GameMgr.PcOwn.m_IsOpendSevenAttendance = receive;

		GameMgr.UI.CloseWaitIndicator ();

		MainUI mainUI = GameMgr.UI.Get("UIMain") as MainUI;

		// 출석 완료.
		if (day == 7 && receive) {
			// Day 7 already received hides the seven-day entry. Every other combination shows it
			// and feeds the attendance window.
			if (mainUI != null) {
				mainUI.SetActiveSevenDay (false);
			}
		} 
        // 출석을 7일치 다하고 출석핵을 했을 경우는? 다시 출석 이벤트 UI 열기
        else {
            if (mainUI != null) {
                mainUI.SetActiveSevenDay(true);
            }

            AttendanceUI attUI = GameMgr.UI.Get("UIAttendance") as AttendanceUI;
            if (attUI != null) {
                attUI.SetData(baseInfo, eventReward, day, receive);
                // The window opens when it is at its Normal step, or otherwise only for an
                // unreceived day outside tutorials once attendance has been checked.
                if (attUI.m_NowStep == AttendanceUI.Step.Normal) {
                    attUI.Open();
                }
                else if (!receive && !GameMgr.Tutorial.IsPlayTutorial() && GameMgr.PcOwn.m_IsCheckedAttendance) {
                    attUI.Open();
                }
            }
        }

		return true;
	}

	public static bool PcAttendanceEventReward(TcpSession session, PacketReader packet)
	{
		GameMgr.UI.CloseWaitIndicator ();

        // currDay stays 0 without an attendance window, so the seven-day entry is hidden only when
        // the window reports day 7.
        int currDay = 0;
		AttendanceUI attUI = GameMgr.UI.Get ("UIAttendance") as AttendanceUI;

		if (attUI != null) {
			attUI.SetRecived (true);
            currDay = attUI.m_CurrDay; 
		}

		if (currDay == 7) {
			MainUI mainUI = GameMgr.UI.Get("UIMain") as MainUI;
			if (mainUI != null) {
				mainUI.SetActiveSevenDay (false);
			}
		}
		return true;
	}


	/// <summary>
	/// 로그아웃
	/// </summary>
	public static bool PcLogOut(TcpSession session, PacketReader packet)
	{
		// The game process logs out first, then the PC list is requested; its reply is handled by
		// PcList.
		GameMgr.ProcGame.PcLogOut ();
		GameMgr.Network.SendPcList (2);
		return true;
	}

	/// <summary>
	/// 리그 시즌 보상 정보
	/// </summary>
	public static bool PcSeasonInfo(TcpSession session, PacketReader packet)
	{

		// Only the remaining season time is on the wire; the ranking window gets it if it exists.
		PcSeasonInfo result = ReadPcSeasonInfo (packet);

		GameMgr.UI.CloseWaitIndicator ();

		BattleRankingUI rankingUi = GameMgr.UI.Get ("UIBattleRanking") as BattleRankingUI;

        if (rankingUi) {
			rankingUi.SetSeasonInfoTime (result._RemainSeasonTimeSec);
		}

		return true;
	}

	/// <summary>
	/// 부활 유닛 아이콘
	/// </summary>
	/// <param name="session">Session.</param>
	/// <param name="packet">Packet.</param>
	public static bool PcAncientItem(TcpSession session, PacketReader packet)
	{
		uint[] nPcAncient = new uint[5];

		for(int i = 0; i < 5; i ++)
		{
			nPcAncient [i] = packet._Reader.ReadUInt32 ();
		}

		// As with runes, m_LastAncientItem receives the new five-element array itself.
		GameMgr.InGameOption.m_LastAncientItem = GameMgr.PcOwn.CurrentAncientItem = nPcAncient;

		return true;
	}

	/// <summary>
	/// 버프 읽기
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static PcBuffInfo ReadPcBuffInfo (PacketReader packet)
	{
		// Full buff record, 25 bytes, ending in the percent value, constant value and remaining
		// seconds.
		PcBuffInfo buff = new PcBuffInfo ();

		buff._Tid		 = packet._Reader.ReadUInt32 ();
		buff._Race        = packet._Reader.ReadByte ();
		buff._FromType    = packet._Reader.ReadByte ();
		buff._Type        = packet._Reader.ReadByte ();
		buff._Kind        = packet._Reader.ReadByte ();
		buff._Property    = packet._Reader.ReadByte ();
		buff._AffectTid   = packet._Reader.ReadUInt32 ();
		buff._PercentValue  = packet._Reader.ReadSingle ();
		buff._ConstantValue = packet._Reader.ReadInt32 ();
		buff._RemainTimeSec = packet._Reader.ReadUInt32 ();

		return buff;
	}

	/// <summary>
	/// 유저 버프 정보 리스트
	/// </summary>
	public static bool PcBuffList(TcpSession session, PacketReader packet)
	{
		byte cnt = packet._Reader.ReadByte();

		PcBuffInfo[] arrBuff = new PcBuffInfo[cnt];

		// Read even without a game process, but applied only inside one.
		for (int i = 0; i < cnt; ++i) {
			arrBuff [i] = ReadPcBuffInfo (packet);
		}

		if(GameMgr.ProcGame)
		{
			GameMgr.PcOwn.m_PcBuffMgr.InitPcBuff(arrBuff);
		}

		return true;
	}

	/// <summary>
	/// 버프 읽기
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static PcBuffSmallInfo ReadPcBuffSmallInfo (PacketReader packet)
	{
		// Small buff record, 5 bytes: type and remaining seconds.
		PcBuffSmallInfo buff = new PcBuffSmallInfo ();

		buff._Type          = packet._Reader.ReadByte ();
		buff._RemainTimeSec = packet._Reader.ReadUInt32 ();

		return buff;
	}

	/// <summary>
	/// 버프 시작 [ 버프 추가시]
	/// </summary>
	public static bool PcBuffStart(TcpSession session, PacketReader packet)
	{
		// 스킬 바 추가 되면 바 위에 버프 추가
		PcBuffInfo buff = ReadPcBuffInfo (packet);

		// Start and delete both apply only inside a game process; delete is keyed by buff table
		// ID.
		if(GameMgr.ProcGame)
		{
			GameMgr.PcOwn.m_PcBuffMgr.AddPcBuff(buff);
		}

		return true;
	}

	/// <summary>
	/// 버프 종료 [ 버프 시간이 0이 되었을경우 ]
	/// </summary>

	public static bool PcBuffDelete(TcpSession session, PacketReader packet)
	{
		// 스킬 바 추가 되면 바 위에 버프 추가
		uint tableID = packet._Reader.ReadUInt32 ();

		if(GameMgr.ProcGame)
		{
			GameMgr.PcOwn.m_PcBuffMgr.RemovePcBuff(tableID);
		}

		return true;
	}



	/// <summary>
	/// 유저 리그 정보
	/// </summary>
	public static RankingPcInfo ReadRankingPcInfo (PacketReader packet)
	{
		// Ranking PC record, 121 bytes, with a 34-byte name, attack and defence success counts and
		// embedded guild info.
		RankingPcInfo info = new RankingPcInfo ();

		info._PcNo				= packet._Reader.ReadInt64 ();
		info._Race				= packet._Reader.ReadByte ();
		info._Name				= GetStringPacket (packet._Reader.ReadBytes (34));
		info._Lv				= packet._Reader.ReadByte ();
		info._MainHeroTid		= packet._Reader.ReadUInt32 ();
		info._Trophy			= packet._Reader.ReadInt32 ();
		info._Rank				= packet._Reader.ReadByte ();
		info._AtkScsCnt			= packet._Reader.ReadInt64 ();
		info._DefScsCnt			= packet._Reader.ReadInt64 ();

		info._Guild				= ReadGuildInfo (packet);

		return info;
	}

	/// <summary>
	/// 유저 길드 정보
	/// </summary>
	public static RankingGuildInfo ReadRankingGuildInfo (PacketReader packet)
	{
		// Ranking guild record, 59 bytes: guild info, level, member counts and a value.
		RankingGuildInfo info = new RankingGuildInfo ();

		info._Guild				= ReadGuildInfo (packet);
		info._Lv				= packet._Reader.ReadByte ();
		info._MemberCnt			= packet._Reader.ReadByte ();
		info._MemberMaxCnt		= packet._Reader.ReadByte ();
		info._Value				= packet._Reader.ReadInt32 ();

		return info;
	}

	public static bool PcLeagueInfo(TcpSession session, PacketReader packet)
	{
		uint fRemainTimeSec       = packet._Reader.ReadUInt32 ();
		byte byCnt                = packet._Reader.ReadByte ();

        BattleRankingUI rankingUi = GameMgr.UI.Get("UIBattleRanking") as BattleRankingUI;
        if (rankingUi) {
            rankingUi.SetLeagueInfoTime(fRemainTimeSec);
        }

        // The remaining time goes to the ranking window before the list. The list is stored only
        // when non-empty, and the window refreshes its page either way.
        if (byCnt > 0) {
			RankingPcInfo[] infos = new RankingPcInfo[byCnt];

			for (byte i = 0; i < byCnt; ++i) {
				infos [i] = ReadRankingPcInfo (packet);
			}

			GameMgr.PcOwn.SetMyRankingPcInfoList (infos);
		}
            
 
        if (rankingUi) {
            rankingUi.SetSubUIData((int)BattleRankingUI.BattleRankPage.UserRankingRelated);
        }

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 유저랭킹  [서버 합침 ]
	/// </summary>

	public static bool RankingPc(TcpSession session, PacketReader packet)
	{
		byte byCnt  = packet._Reader.ReadByte ();

		// An empty list leaves the stored ranking and the window untouched; only the wait
		// indicator closes.
		if (byCnt > 0) {
			RankingPcInfo[] infos = new RankingPcInfo[byCnt];

			for (byte i = 0; i < byCnt; ++i) {
				infos [i] = ReadRankingPcInfo (packet);
			}

			GameMgr.PcOwn.SetRankingPcInfoList (infos);

            BattleRankingUI rankingUi = GameMgr.UI.Get("UIBattleRanking") as BattleRankingUI;
            if (rankingUi) {
                rankingUi.SetSubUIData((int)BattleRankingUI.BattleRankPage.UserRanking);
            }
		}

		GameMgr.UI.CloseWaitIndicator ();
		return true;
	}

	/// <summary>
	/// 길드랭킹
	/// </summary>
	public static bool RankingGuild(TcpSession session, PacketReader packet)
	{
		RankingGuildType nRankingType = (RankingGuildType)packet._Reader.ReadByte ();
		byte byCnt = packet._Reader.ReadByte ();
		if (byCnt > 0) {
			RankingGuildInfo[] infos = new RankingGuildInfo[byCnt];

			for (byte i = 0; i < byCnt; ++i) {
				infos [i] = ReadRankingGuildInfo (packet);
			}

			GameMgr.PcOwn.SetRankingGuildInfoList (infos, nRankingType);

			BattleRankingUI rankingUi = GameMgr.UI.Get ("UIBattleRanking") as BattleRankingUI;

			if (rankingUi) {
				// The ranking type selects which page refreshes; any other type stores the list
				// without a page refresh.
				switch (nRankingType) {
				case RankingGuildType.Guild:
					rankingUi.SetSubUIData ((int)BattleRankingUI.BattleRankPage.GuildRanking);
					break;
				case RankingGuildType.GuildRaid:
					rankingUi.SetSubUIData ((int)BattleRankingUI.BattleRankPage.GuildRaid);
					break;
				case RankingGuildType.GuildWar:
					rankingUi.SetSubUIData ((int)BattleRankingUI.BattleRankPage.GuildWar);
					break;
				}
			}
		}

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// 리그 보상 정보
	/// </summary>
	public static bool PcRankRewardInfo(TcpSession session, PacketReader packet)
	{
		RewardInfo reward = ReadRewardInfo (packet);

		RewardBoxUI rewardBoxUi = GameMgr.UI.Get ("UIRewardBox") as RewardBoxUI;
		// The league reward is handed to the reward box and shown under UserVSUser.
		if (rewardBoxUi) {
			rewardBoxUi.m_PvPRewardInfo = reward;
			rewardBoxUi.Open (BattleType.UserVSUser);
		}

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}
	/// <summary>
	/// 체험 보상 정보
	/// </summary>
	public static bool PcOccupationRewardInfo(TcpSession session, PacketReader packet)
	{
		RewardInfo reward = ReadRewardInfo (packet);

		RewardBoxUI rewardBoxUi = GameMgr.UI.Get ("UIRewardBox") as RewardBoxUI;

		if (rewardBoxUi) {
			// Occupation rewards use the same m_PvPRewardInfo field, shown under the Occupation
			// mode.
			rewardBoxUi.m_PvPRewardInfo = reward;
			rewardBoxUi.Open (BattleType.Occupation);
		}

		GameMgr.UI.CloseWaitIndicator ();

		return true;
	}

	/// <summary>
	/// Contents switch: a 32-bit type and an open flag.
	/// </summary>
	public static ContentsSwitch ReadContentsSwitch (PacketReader packet)
	{
		ContentsSwitch info = new ContentsSwitch ();
		info._Type = packet._Reader.ReadUInt32 ();
		info._Open = packet._Reader.ReadBoolean ();
		return info;
	}

	/// <summary>
	/// Always 14 localized messages of 500 bytes (250 UTF-16 units) each, 7,002 bytes with the two
	/// leading bytes.
	/// </summary>
	public static ServiceNotice ReadServiceNotice (PacketReader packet)
	{
		ServiceNotice info = new ServiceNotice ();

		info._Type = packet._Reader.ReadByte ();
		info._OS = packet._Reader.ReadByte ();

		for (int i = 0; i < 14; ++i) {
			info._Msg [i] = GetStringPacket (
				packet._Reader.ReadBytes (500)
			);
		}

		return info;
	}

	/// <summary>
	/// 서비스 쿠폰 사용 결과
	/// </summary>
	public static bool ServiceCouponUse(TcpSession session, PacketReader packet)
	{
		uint tid = packet._Reader.ReadUInt32 ();

		return true;
	}

    /// <summary>
    /// 생존신
    /// </summary>
    public static bool ServiceAlive(TcpSession session, PacketReader packet)
	{
		// The alive reply goes straight back to the connection manager with both flags false.
		GameMgr.Connection.SendWaitAlivePacket (false, false);

		return true;
	}

	/// <summary>
	/// 공지 메세지
	/// </summary>
	public static bool ServiceNotice(TcpSession session, PacketReader packet)
	{
		ServiceNotice result = ReadServiceNotice (packet);

		string notice = string.Empty;

		// The client language picks one of the 14 slots. Chinese and Simplified Chinese share slot
		// 3, and any language not listed leaves the string empty, so no notice is shown.
		switch (GameMgr.InGameOption.m_Localization) {
		case SystemLanguage.Korean :
			notice = result._Msg [0];
			break;
		case SystemLanguage.English :
			notice = result._Msg [1];
			break;
		case SystemLanguage.Japanese :
			notice = result._Msg [2];
			break;
		case SystemLanguage.Chinese:
        case SystemLanguage.ChineseSimplified:
			notice = result._Msg [3];
			break;
		case SystemLanguage.ChineseTraditional:
			notice = result._Msg [4];
			break;
		case SystemLanguage.Arabic:
			notice = result._Msg [5];
			break;
		case SystemLanguage.Russian:
			notice = result._Msg [6];
			break;
		case SystemLanguage.French:
			notice = result._Msg [7];
			break;
		case SystemLanguage.German:
			notice = result._Msg [8];
			break;
		case SystemLanguage.Italian:
			notice = result._Msg [9];
			break;
		case SystemLanguage.Spanish:
			notice = result._Msg [10];
			break;
		case SystemLanguage.Turkish:
			notice = result._Msg [11];
			break;
		case SystemLanguage.Bulgarian:
			notice = result._Msg [12];
			break;
		case SystemLanguage.Indonesian:
			notice = result._Msg [13];
			break;
		}

		if (!string.IsNullOrEmpty (notice)) {
			GameMgr.Message.UrgentNoticeMessageUI (notice);
		}
		return true;
	}

	/// <summary>
	/// 컨텐츠 활성 / 비활성화
	/// </summary>
	public static bool ContentsSwitch(TcpSession session, PacketReader packet)
	{
		// The count byte caps the switch list at 255 entries before it is passed to
		// SetContentsSwitch.
		byte cnt = packet._Reader.ReadByte ();

		ContentsSwitch[] info = new ContentsSwitch[cnt];

		for (byte i = 0; i < cnt; ++i) {
			info[i] = ReadContentsSwitch (packet);
		}

		GameMgr.GameOption.SetContentsSwitch (info);

		return true;
	}

	public static bool ReportBattleReplay(TcpSession session, PacketReader packet)
	{
		string sReporterName = GetStringPacket (packet._Reader.ReadBytes (34));

		BattleReplay battleReplay = ReadBattleReplay (packet);

		GameMgr.UI.CloseWaitIndicator ();

		// Unlike BattleReplay, the wait indicator closes before the map check, so it closes even
		// for map 0.
		if (battleReplay._Target._MapTid == 0) {
			return true;
		}

		BattleReplayUI report = GameMgr.UI.Get("UIBattleReplay") as BattleReplayUI;

		if (report != null) {
			report.ReportedName = sReporterName;
		}
		GameMgr.ProcGame.StartCoroutine (GameMgr.ProcGame.RecvStartBattleReplay (battleReplay));

		return true;
	}

	/// <summary>
	/// Shop slot record, 158 bytes, with a 128-byte name, product and payment fields, and buy count
	/// and limit.
	/// </summary>
	public static ShopSlotInfo ReadShopSlotInfo (PacketReader packet)
	{
		ShopSlotInfo info = new ShopSlotInfo ();

		info._Tid			= packet._Reader.ReadUInt32 ();
		info._Name			= GetStringPacket (packet._Reader.ReadBytes (128));
		info._ProductType	= packet._Reader.ReadByte ();
		info._ProductKind	= packet._Reader.ReadUInt32 ();
		info._ProductValue	= packet._Reader.ReadUInt32 ();
		info._PayType		= packet._Reader.ReadByte ();
		info._PayKind		= packet._Reader.ReadUInt32 ();
		info._PayValue		= packet._Reader.ReadUInt32 ();
		info._uBuyCount		= packet._Reader.ReadUInt32 ();
		info._uBuyMax		= packet._Reader.ReadUInt32 ();

		return info;
	}

	/// <summary>
	/// 상점 정보
	/// </summary>
	public static bool ShopOpen(TcpSession session, PacketReader packet)
	{
		byte shopType = packet._Reader.ReadByte();	
		uint RemainSec = packet._Reader.ReadUInt32();

		uint uFreeBoxRemainSec = packet._Reader.ReadUInt32();
		uint uFreeBoxCash = packet._Reader.ReadUInt32();
		uint uFreeBoxOpenedCount = packet._Reader.ReadUInt32();

		// The slot count byte follows the free-box fields; both the slots and the free box are
		// initialized on the window.
		byte cnt = packet._Reader.ReadByte();

		ShopSlotInfo[] info = new ShopSlotInfo[cnt];

		for (byte i = 0; i < cnt; ++i ) {
			info [i] = ReadShopSlotInfo (packet);
		}

		TimeShopUI timeShopUI = GameMgr.UI.Get ("UITimeShop") as TimeShopUI;

		if (timeShopUI) {
			timeShopUI.ShopInit (RemainSec, info, cnt);
			timeShopUI.FreeBoxInit(uFreeBoxRemainSec, uFreeBoxCash, uFreeBoxOpenedCount);
		}

		return true;
	}

	/// <summary>
	/// 새로고침으로 갱신됨
	/// </summary>
	public static bool ShopUpdate(TcpSession session, PacketReader packet)
	{
		byte shopType = packet._Reader.ReadByte();	
		uint RemainSec = packet._Reader.ReadUInt32();
		// Same slot list as ShopOpen without the free-box fields, so only the slots are
		// reinitialized.
		byte cnt = packet._Reader.ReadByte();

		ShopSlotInfo[] info = new ShopSlotInfo[cnt];

		for (byte i = 0; i < cnt; ++i ) {
			info [i] = ReadShopSlotInfo (packet);
		}

		TimeShopUI timeShopUI = GameMgr.UI.Get ("UITimeShop") as TimeShopUI;

		if (timeShopUI) {
			timeShopUI.ShopInit (RemainSec, info, cnt);
		}

		GameMgr.Sound.PlaySoundUI (SoundMgr.SoundUIKind.ShopReflesh);
		return true;
	}

    /// <summary>
    /// 무료 상자 열기
    /// </summary>
    public static bool OpenFreeBox(TcpSession session, PacketReader packet)
    {
		uint tableId = packet._Reader.ReadUInt32();	
		byte rewardResult = packet._Reader.ReadByte ();
		uint uFreeBoxRemainSec = packet._Reader.ReadUInt32();
		uint uFreeBoxCash = packet._Reader.ReadUInt32();
		uint uFreeBoxOpenedCount = packet._Reader.ReadUInt32();
		RewardBoxInfo Reward = ReadRewardBoxInfo (packet);

		bool bShowResourceBalance = false;
		ulong[] arrResourceBalance = new ulong[3];
		for (int i = 0; i < 3; ++i)
		{
			arrResourceBalance[i] = packet._Reader.ReadUInt64 ();

			// The balance view is shown when any of the three leftover amounts is non-zero.
			if (arrResourceBalance[i] > 0)
				bShowResourceBalance = true;
		}

		TimeShopUI timeShopUI = GameMgr.UI.Get ("UITimeShop") as TimeShopUI;

		if (timeShopUI) {
			timeShopUI.FreeBoxInit(uFreeBoxRemainSec, uFreeBoxCash, uFreeBoxOpenedCount);
			timeShopUI.StartCoroutine(timeShopUI.CoOpenFreeBoxReward(Reward, bShowResourceBalance));

			TableShopData shopData = timeShopUI.m_TableShopData;

			// Any pending free-box notification is cancelled first. A new one is scheduled only
			// while the opened count is below the table's FreeBoxOpenedMaxCount; for example, max
			// 5 with 5 opened schedules nothing.
			if (GameMgr.Notification.HaveReservedInfo (NotificationMgr.PushType.Normal, (int)PlayerPrefKeys.ENoticeType.FreeBox))
			{
				NotificationMgr.NotificationCancelParam param = new NotificationMgr.NotificationCancelParam ();
				param.mType = (int)NotificationMgr.PushType.Normal;
				param.mKind = (int)PlayerPrefKeys.ENoticeType.FreeBox;
				param.mParamKey = (ulong)PlayerPrefKeys.ENoticeType.FreeBox;

				GameMgr.Notification.CancelNotification (param);
			}

			if (shopData != null && shopData.FreeBoxOpenedMaxCount > uFreeBoxOpenedCount) {
				NotificationMgr.NotificationParam param = new NotificationMgr.NotificationParam ();
				param.mType = (int)NotificationMgr.PushType.Normal;
				param.mKind = (int)PlayerPrefKeys.ENoticeType.FreeBox;
				param.mBody = UIMgr.GetString ("MSG_PUSH_FREEBOX");
				param.mSlide = UIMgr.GetString ("MSG_PUSH_FREEBOX");
				param.mParamKey = (ulong)PlayerPrefKeys.ENoticeType.FreeBox;

				GameMgr.Notification.LocalNotification (param, (int)uFreeBoxCash);
			}
		}

        return true;
    }

	public static bool ShopBuy(TcpSession session, PacketReader packet)
	{
		// The wait indicator closes before the result is checked, so it also closes on failure.
		GameMgr.UI.CloseWaitIndicator ();

		uint state = packet._Reader.ReadUInt32();	
		byte nShopType = packet._Reader.ReadByte ();
		byte nOrderNo = packet._Reader.ReadByte ();
		ShopSlotInfo info = ReadShopSlotInfo (packet);

		// On failure, a time-over error re-requests the shop, the error goes to m_onDiaplay with
		// this packet's ID, and false is returned without updating the window.
		if (state != 0) {
			string sError = GetError (state);
			if (sError.Equals ("eErrShop_TimeOver")) {
				GameMgr.Network.SendShopOpen (2, nShopType);
			}

			if (m_onDiaplay != null)
				m_onDiaplay (packet._ID, state);

			return false;
        }

		TimeShopUI timeShopUI = GameMgr.UI.Get ("UITimeShop") as TimeShopUI;

		if (timeShopUI) {
			timeShopUI.UpdateItemState (nShopType, nOrderNo, info);
		}

        return true;
    }

	/// <summary>
	/// 무료 보상 상자 정보
	/// </summary>
    public static bool FreeBoxInfo(TcpSession session, PacketReader packet)
    {
		byte shopType = packet._Reader.ReadByte();
		uint uFreeBoxRemainSec = packet._Reader.ReadUInt32();
		uint uFreeBoxCash = packet._Reader.ReadUInt32();
		uint uFreeBoxOpenedCount = packet._Reader.ReadUInt32();

		TimeShopUI timeShopUI = GameMgr.UI.Get ("UITimeShop") as TimeShopUI;

		if (timeShopUI) {
			timeShopUI.FreeBoxInit(uFreeBoxRemainSec, uFreeBoxCash, uFreeBoxOpenedCount);
		}

        return true;
    }


	/// <summary>
	/// Structure record, 57 bytes: 36 bytes of its own fields, then a 13-byte job and an 8-byte
	/// storage.
	/// </summary>
	public static StructureInfo ReadStructureInfo (PacketReader packet)
	{
		StructureInfo structureInfo = new StructureInfo ();

		structureInfo._TID               = packet._Reader.ReadUInt32 ();
		structureInfo._Lv                = packet._Reader.ReadByte ();
		structureInfo._ID                = packet._Reader.ReadUInt16 ();
		structureInfo._MasterID			 = packet._Reader.ReadInt64 ();
		structureInfo._StateFlag         = packet._Reader.ReadByte ();
		structureInfo._IdxX              = packet._Reader.ReadByte ();
		structureInfo._IdxZ              = packet._Reader.ReadByte ();
		structureInfo._BuildRemainSec  = packet._Reader.ReadUInt32 ();
		structureInfo._LastCalcElapsedSec  = packet._Reader.ReadUInt32 ();
		structureInfo._DeletedRemainSec  = packet._Reader.ReadUInt32 ();
		structureInfo._ParentTid			 = packet._Reader.ReadUInt32 ();
		structureInfo._ParentID			 = packet._Reader.ReadUInt16 ();

		structureInfo._Job                = ReadStructureJob (packet);
		structureInfo._Storage            = ReadStructureStorage (packet);
			
		return structureInfo;
	}

	/// <summary>
	/// Job record: type, table ID, count and remaining seconds, 13 bytes.
	/// </summary>
	public static StructureJob ReadStructureJob (PacketReader packet)
	{
		StructureJob job = new StructureJob ();

		job._Type     = packet._Reader.ReadByte ();
		job._Tid      = packet._Reader.ReadUInt32 ();
		job._Cnt      = packet._Reader.ReadUInt32 ();
		job._RemainSec     = packet._Reader.ReadUInt32 ();

		return job;
	}

	/// <summary>
	/// Storage record: table ID and count, 8 bytes.
	/// </summary>
	private static StructureStorage ReadStructureStorage (PacketReader packet)
	{
		StructureStorage storage = new StructureStorage ();
		storage._Tid = packet._Reader.ReadUInt32 ();    
		storage._Cnt = packet._Reader.ReadUInt32 ();   

		return storage;
	}

	/// <summary>
	/// 건물 배치 정보 예약 읽기
	/// </summary>
	/// <param name="packet">Packet.</param>
	/// <param name="make">Make.</param>
	public static StructureLayoutObject ReadStructureLayoutObject (PacketReader packet, bool make)
	{
		uint structureTid            = packet._Reader.ReadUInt32();
		ushort structureNo           = packet._Reader.ReadUInt16();
		byte posX                    = packet._Reader.ReadByte();
		byte posZ                    = packet._Reader.ReadByte();
		byte level                    = packet._Reader.ReadByte();
		uint connectIndicator		 = packet._Reader.ReadUInt32();

		// All six fields, 13 bytes, are always read, so the stream advances even when make is
		// false and null is returned; connectIndicator is read but not kept in the result.
		if (!make)
			return null;

		StructureLayoutObject structureLayoutObject = new StructureLayoutObject ();

		structureLayoutObject._StructureTid    = structureTid;
		structureLayoutObject._StructureNo     = structureNo;
		structureLayoutObject._PosX            = posX;
		structureLayoutObject._PosZ            = posZ;
		structureLayoutObject._Level           = level;

		return structureLayoutObject;
	}

	public static StructureLayout ReadStructureLayout (PacketReader packet)
	{
		StructureLayout structureLayout = new StructureLayout ();

		ushort count                = packet._Reader.ReadUInt16();
		structureLayout._StructureCnt = count;

		structureLayout._Structure = new StructureLayoutObject[count];

		// Reads all 512 slots, 6,656 bytes, whatever the count. Only the first count slots become
		// objects; the rest are read and skipped.
		for (int i = 0; i < 512; i++)
		{
			bool make = (i < count);
			StructureLayoutObject structureLayoutObject = ReadStructureLayoutObject(packet, make);
			if (structureLayoutObject != null)
				structureLayout._Structure[i] = structureLayoutObject;
		}
			

		return structureLayout;
	}

	/// <summary>
	/// Guild tower unit: table ID, level and a signed count, 9 bytes.
	/// </summary>
	static GuildTowerUnit ReadGuildTowerUnit(PacketReader packet)
	{
		GuildTowerUnit info = new GuildTowerUnit ();

		info._Tid			= packet._Reader.ReadUInt32 ();
		info._Lv			= packet._Reader.ReadByte ();
		info._Cnt			= packet._Reader.ReadInt32 ();

		return info;
	}


	/// <summary>
	/// Guild buff: table ID and remaining seconds, 8 bytes.
	/// </summary>
	static GuildBuffInfo ReadGuildBuffInfo(PacketReader packet)
	{
		GuildBuffInfo info = new GuildBuffInfo ();

		info._Tid			= packet._Reader.ReadUInt32 ();
		info._RemainTimeSec = packet._Reader.ReadUInt32 ();

		return info;
	}

	/////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// 건물 정보 갱신
	/// </summary>
	public static bool StructureInfo(TcpSession session, PacketReader packet)
	{
		StructureInfo structureInfo = new StructureInfo ();
		structureInfo = ReadStructureInfo (packet);

		bool no_show_message = packet._Reader.ReadBoolean ();

			
		bool missing_structure = false;

		StructureBase structureBase;
		// For a known structure, any pending build or upgrade notification keyed by its ID is
		// cancelled. When both states hold, the Build kind, set second, is used.
		if (GameMgr.PcOwn.GetStructure (structureInfo._ID, out structureBase))
		{
			NotificationMgr.NotificationCancelParam param = new NotificationMgr.NotificationCancelParam ();
			param.mType = (int)NotificationMgr.PushType.Normal;
			param.mParamKey = structureInfo._ID;

			if (structureBase.IsUpgrading ()) {
				param.mKind = (int)PlayerPrefKeys.ENoticeType.Upprade;
			} 

			if (structureBase.IsBuilding ()) {
				param.mKind = (int)PlayerPrefKeys.ENoticeType.Build;
			}

			GameMgr.Notification.CancelNotification (param);

			// Unless suppressed, a structure still building or upgrading, other than an ancient
			// tower, gets a new notification after _BuildRemainSec seconds that names level _Lv +
			// 1.
			if (!no_show_message)
			{
				if (structureBase.IsUpgrading () || structureBase.IsBuilding ()) {
					if (!structureBase.IsAncientTower ()) {
						int noticeKind = structureBase.IsBuilding () ? (int)PlayerPrefKeys.ENoticeType.Build : (int)PlayerPrefKeys.ENoticeType.Upprade;

						NotificationMgr.NotificationParam personalParam = new NotificationMgr.NotificationParam ();
						personalParam.mType = (int)NotificationMgr.PushType.Normal;
						personalParam.mKind = noticeKind;
						personalParam.mBody = string.Format (UIMgr.GetString ("MSG_PUSH_UPGRADE_END"), UIMgr.GetString (structureBase.m_Table.Name), (structureBase.m_Info._Lv + 1));
						personalParam.mSlide = string.Format (UIMgr.GetString ("MSG_PUSH_UPGRADE_END"), UIMgr.GetString (structureBase.m_Table.Name), (structureBase.m_Info._Lv + 1));

						personalParam.mParamKey = structureInfo._ID; // 포인터 구조물의 아이디를 주자. (INT:65535)
						GameMgr.Notification.LocalNotification (personalParam, (int)structureInfo._BuildRemainSec);
					}
				}
			}
		} 
		else
		{
			missing_structure = true;

			// An unknown structure is added to m_InvisibleStructureList only when its state flag
			// is exactly Invisible; it is stored below in either case.
			if (structureInfo._StateFlag.Equals ((byte)StructureStateFlag.Invisible)) {
				GameMgr.PcOwn.m_InvisibleStructureList.Add (structureInfo);
			}
		}


		// A suppressed-message update for a known structure goes through LevelupStructure with the
		// level lowered by one; for example 5 becomes 4, and 0 would wrap to 255 under unchecked
		// byte arithmetic. Every other case stores the record as it arrived.
		if (no_show_message && !missing_structure)
		{
			--structureInfo._Lv;
			GameMgr.PcOwn.LevelupStructure (structureInfo);
		}
		else
		{
			GameMgr.PcOwn.SetStructureInfo (structureInfo);
		}

		return true;
	}


	/// <summary>
	/// 건물 목록을 
	/// </summary>
	public static bool StructureList(TcpSession session, PacketReader packet)
    {
        ushort count = packet._Reader.ReadUInt16();
		StructureInfo[] structureInfo = new StructureInfo[count];

        for (int i = 0; i < count; i++)
        {
            structureInfo[i] = ReadStructureInfo(packet);
        }

        return true;
    }

	/// <summary>
	/// 건설 시작
	/// </summary>
	public static bool StructureBuildStart (TcpSession session, PacketReader packet)
	{
		ushort structureNo  = packet._Reader.ReadUInt16 ();
		byte posX           = packet._Reader.ReadByte ();
		byte posZ           = packet._Reader.ReadByte ();
		uint remainTime		= packet._Reader.ReadUInt32 ();

		GameMgr.UI.CloseWaitIndicator ();

		// The build start is processed before the worker lookup, so the to-do below sees the
		// started structure.
		GameMgr.PcOwn.ProcessStructureBuildStart (structureNo, posX, posZ, remainTime);

		StructureBase structure = null;

		// If a worker is assigned to the structure, a build to-do is created for that worker.
		if (GameMgr.PcOwn.GetStructure (structureNo, out structure)) {
			WorkerObj workerInfo = GameMgr.Worker.GetWorkerInfo (structureNo);

			if (workerInfo != null) {
				GameMgr.Worker.CreateWorkToDo (ToDoKind.Build, structure, workerInfo._WorkerNo);
			}
		}
		return true;
	}

	/// <summary>
	/// 건설 완료
	/// </summary>

	public static bool StructureBuildEnd (TcpSession session, PacketReader packet)
	{
		ushort structureNo   = packet._Reader.ReadUInt16 ();

		GameMgr.PcOwn.ProcessStructureBuildEnd (structureNo);

		return true;
	}


	/// <summary>
	/// 건설 취소
	/// </summary>
	public static bool StructureBuildCancel (TcpSession session, PacketReader packet)
	{
		ushort structureNo = packet._Reader.ReadUInt16 ();
		ulong[] refundResources    = new ulong[3];

		// Always three refund amounts, passed with the structure number to the cancel processing.
		for (int i = 0; i < 3; ++i) {
			refundResources[i] = packet._Reader.ReadUInt64 ();
		}

		GameMgr.PcOwn.ProcessStructureBuildCancel (structureNo, refundResources);

		return true;
	}

	/// <summary>
	/// 이동
	/// </summary>
	public static bool StructureMove(TcpSession session, PacketReader packet)
    {
        
        return true;
    }
	/// <summary>
	/// 교환
	/// </summary>
	public static bool StructureSwap(TcpSession session, PacketReader packet)
    {
        
        return true;
    }
    
    /// <summary>
    /// 작업 갱신
    /// </summary>
    public static bool StructureJobUpdate(TcpSession session, PacketReader packet)
    {
        ushort structureNo				= packet._Reader.ReadUInt16();
        byte jobType					= packet._Reader.ReadByte(); //StructureJobType 
        byte result						= packet._Reader.ReadByte(); // StructureJobResult

		uint unitTid					= packet._Reader.ReadUInt32();

		uint expValue					= packet._Reader.ReadUInt32();
		byte flag						= packet._Reader.ReadByte();

		ulong[] refundResources = new ulong[3];
		for (int i = 0; i < 3; ++i)
			refundResources[i] = packet._Reader.ReadUInt64 ();

		// The pending acknowledgement for job updates is removed before any structure work, so it
		// clears even when the structure is unknown.
		GameMgr.Connection.RemoveWaitPacketAck ((ushort)SgTrGameStructure.eSgTrGameStructureJobUpdateAck);

		StructureBase structure            = null;
		if (GameMgr.PcOwn.GetStructure (structureNo, out structure)) {
			
			// Non-production jobs play the completion effect when the result is End, or when the
			// result is 1 with the PartialComplete flag set.
			if (jobType != (byte)StructureJobType.Produce) {
				if (result == (byte)StructureJobResult.End || (result == 1 && BitMask.IsSet ((int)flag, (int)StructureFlag.PartialComplete))) {

					string effectName = GlobalValue.s_StructureUpgradeEffect [(int)structure.m_Table.Race];

					GameMgr.Effect.LoadEffect (EffectMgr.Type.Common, effectName, structure.m_Transform.localPosition, structure.GetWidth() / 6.8f, 3.0f);

					structure.PlayObjectSound ("Complete");
					structure.ShowExpIconEffect((StructureJobType)jobType, unitTid, expValue);

					switch((StructureJobType)jobType)
					{
					// Receive jobs also refresh an open hero list and, in full-screen UI mode,
					// show the level-up notice.
					case StructureJobType.Receive:
						{
							HeroListUI heroListUI  = GameMgr.UI.Get("UIHeroList") as HeroListUI;
							if(heroListUI && heroListUI.IsOpen())
							{
								heroListUI.UpdateManageFrame(true);
							}

							TableObjectData tableObj = GameMgr.TableObject.Get(unitTid);

							if (tableObj != null && GameMgr.ProcGame.m_bFullScreenUIMode)
							{
								GameMgr.Message.NoticeMessageUI (
									UIMgr.GetString (
										"MSG_LEVELUP_COMPLETE",
										expValue,
										UIMgr.GetString(tableObj.Name)
									)
								);
							}
						}
						break;
					}
				}
			}

			// Cancel undoes the job on the client: the effect is recycled, the status returns to
			// Normal, the working bar is hidden, the job leaves m_StructureJobMap and refunds are
			// shown.
			if (result == (byte)StructureJobResult.Cancel) {
				EffectMgr.RecycleEffect (ref structure.m_CastEffectLoad);
				structure.m_eStatus = StructureBase.StructureStatus.Normal;
				structure.m_bShowWorkingBar = false;
				GameMgr.PcOwn.m_StructureJobMap.Remove(structureNo);

				structure.ShowMoneyIconEffectRefund((StructureJobType)jobType, refundResources, expValue);
			}

			structure.CheckUpgradable(); // 업그레이드 가능 상태 체크

		}
			
		GameMgr.UI.CloseWaitIndicator ();


		// Non-production jobs update their notice on End or Cancel. Production cancels the train
		// notice on Cancel and, on End, clears it only when IsLastUnitComplete says the last unit
		// is done.
		if(result == (byte)StructureJobResult.Cancel || result == (byte)StructureJobResult.End)
		{
			if(jobType != (byte)StructureJobType.Produce) // 생산은 따로 처리 
			{
				GameMgr.Notification.UpdateNoticeData((StructureJobType)jobType , unitTid , 0);
			}
			else
			{
				if(result == (byte)StructureJobResult.Cancel)
				{
					GameMgr.Notification.CancleTrainUnit();
				}
				else if(result == (byte)StructureJobResult.End)
				{
					if(GameMgr.PcOwn.IsLastUnitComplete(unitTid))
					{
						GameMgr.Notification.UpdateTrainUnit(false, 0);
					}
				}
			}
		}
		return true;
    }

    /// <summary>
    /// 작업 추가
    /// </summary>
    public static bool StructureJob(TcpSession session, PacketReader packet)
	{
		ushort structureNo  = packet._Reader.ReadUInt16();
		StructureJob job = ReadStructureJob(packet);

		GameMgr.PcOwn.AddStructureJob (structureNo, job);

		// A job with table ID 0 is stored but triggers no notification.
		if (job._Tid > 0)
		{
			if(job._Type == (byte)StructureJobType.Upgrade || job._Type == (byte)StructureJobType.None || job._Type == (byte)StructureJobType.Receive || job._Type == (byte)StructureJobType.Cooking)
			{
				GameMgr.Notification.UpdateNoticeData((StructureJobType)job._Type , job._Tid , (int)job._RemainSec);
			}

			if(job._Type == (byte)StructureJobType.Produce)
			{
				if(GameMgr.PcOwn.IsLastUnitComplete(job._Tid))
				{
					GameMgr.Notification.UpdateTrainUnit(false, (int)job._RemainSec);
				}
			}
		}
        return true;
    }

    /// <summary>
    /// 저장 정보 변경
    /// </summary>
    public static bool StructureStorage(TcpSession session, PacketReader packet)
    {
        ushort structureNo          = packet._Reader.ReadUInt16();
		StructureStorage storage      = ReadStructureStorage(packet);

		// Storage is updated first, so the three army windows refreshed next show the new count.
		GameMgr.PcOwn.AddStructureStorage (structureNo, storage, false);

		BattleVersusUI battleVersus = GameMgr.UI.Get ("UIBattleVersus") as BattleVersusUI;

		if (null != battleVersus && battleVersus.IsOpen()) {
			battleVersus.SetUnitList ();
		}

		BattleOccupationUI battleOccupationUI = GameMgr.UI.Get ("UIBattleOccupation") as BattleOccupationUI;

		if (null != battleOccupationUI && battleOccupationUI.IsOpen ()) {
			battleOccupationUI.RefreshArmyInfo ();
		}

		BattleGuildRaidUI battleGuildRaidUI = GameMgr.UI.Get ("UIBattleGuildRaid") as BattleGuildRaidUI;

		if (null != battleGuildRaidUI && battleGuildRaidUI.IsOpen ()) {
			battleGuildRaidUI.RefreshArmyInfo ();
		}

		// The unit-ready message is skipped in battle mode and during tutorials.
		if (!GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode) && !GameMgr.Tutorial.IsPlayTutorial ()) {
			GameMgr.PcOwn.ShowUnitReadyCompleteMsg ();
		}

		// Outside tutorials, a camp whose stored count differs from its maximum cancels the
		// train-unit notice; for example 39 of 40 cancels it.
		if (!GameMgr.Tutorial.IsPlayTutorial ()) {
			StructureCamp camp = GameMgr.PcOwn.GetStructure<StructureCamp> (structureNo);
			if (camp != null) {
				uint maxCount = camp.GetStorageMaxCount ();
				if (storage._Cnt != (uint)maxCount) {
					GameMgr.Notification.CancleTrainUnit ();
				}
			}
		}
        return true;
    }

    /// <summary>
    /// 건물 업그레이드
    /// </summary>
    public static bool StructureUpgrade(TcpSession session, PacketReader packet)
	{
		ushort id =packet._Reader.ReadUInt16();	
		byte lv   =packet._Reader.ReadByte();

		// Upgrade processing gets the structure ID and its new level before the wait indicator
		// closes.
		GameMgr.PcOwn.ProcessStructureUpgrade (id, lv);

		GameMgr.UI.CloseWaitIndicator ();
        return true;
    }
    
	/// <summary>
	/// 정수 수거
	/// </summary>
	public static bool StructureGatherMoney(TcpSession session, PacketReader packet)
	{
		ushort structureID = packet._Reader.ReadUInt16();

		byte eResourceType = packet._Reader.ReadByte();
		ulong money = packet._Reader.ReadUInt64 ();

		StructureProduce structureProduce = GameMgr.PcOwn.GetStructure<StructureProduce> (structureID);

		if (structureProduce) {
			structureProduce.RecvCollectMoney (money);
		}

		GameMgr.Indicator.SendMoneyIndicator (IMoneyGetUseKind.Money + (int)eResourceType, (long)money, IMoneyGetUseReasonString.StructureGather);
		// The collected amount is added to the currency at eResourceType, and m_LastMoney then
		// takes the updated CurrentMoney.
		GameMgr.PcOwn.CurrentMoney [(int)eResourceType] += money;
		GameMgr.InGameOption.m_LastMoney = GameMgr.PcOwn.CurrentMoney;

		if (Singleton<GameMgr>.Instance.OnChangeMoney != null) {
			Singleton<GameMgr>.Instance.OnChangeMoney.Invoke ();
		}

		return true;
	}


	public static bool StructureLayoutInfo (TcpSession session, PacketReader packet)
	{
		// The active index comes first, then always three layouts of 2 plus 6,656 bytes each.
		byte curIdx = packet._Reader.ReadByte();
		GameMgr.PcOwn.SetActiveIndex(curIdx);

		for (int i = 0; i < 3; i++)
		{
			GameMgr.PcOwn.SetStructureLayout (i, ReadStructureLayout (packet));
		}
			
		return true;
	}


	public static bool StructureLayoutSelect(TcpSession session, PacketReader packet)
	{
		byte index = packet._Reader.ReadByte();

		return true;
	}

	public static bool StructureLayoutSave(TcpSession session, PacketReader packet)
	{
		byte index = packet._Reader.ReadByte();
		return true;
	}

	public static bool StructureLayoutCopy(TcpSession session, PacketReader packet)
	{
		byte srcIdx = packet._Reader.ReadByte();
		byte dstIdx = packet._Reader.ReadByte();
		return true;
	}

	public static bool StructureWorkerInfo(TcpSession session, PacketReader packet)
	{
		return true;
	}

	/// <summary>
	/// 건물 추가 됨 : [ 점령지 건물2 ] 
	/// </summary>
	public static bool StructureAdd(TcpSession session, PacketReader packet)
	{
		StructureInfo info = ReadStructureInfo (packet);

		// The added structure goes straight to the gather manager's Spawn.
		GameMgr.Gather.Spawn (info);
		return true;
	}



	public static bool StructureGuildUnitInfo(TcpSession session, PacketReader packet)
	{
		long nRequestPcNo	= packet._Reader.ReadInt64 ();
		long nTargetPcNo	= packet._Reader.ReadInt64 ();

		GuildTowerUnit guildTowerUnit = ReadGuildTowerUnit (packet);


		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatUI) {
			chatUI.UpdateGuildSupportUnit (nRequestPcNo, nTargetPcNo, guildTowerUnit);
		}

		// The chat window always shows the support; the guild manager records it only when this
		// client made the request.
		if (GameMgr.ProcGame && GameMgr.Guild && nRequestPcNo == GameMgr.PcOwn.PcNo) {
			GameMgr.Guild.RecvGuildTowerUnit (guildTowerUnit);
		}
			
		return true;
	}

	public static bool StructureGuildUnitInfoAll(TcpSession session, PacketReader packet)
	{

		long nTargetPcNo = packet._Reader.ReadInt64 ();
		int resultGuildTowerUnitCoolTime = packet._Reader.ReadInt32 ();
		byte result = packet._Reader.ReadByte ();
		byte cnt = packet._Reader.ReadByte ();

		GuildTowerUnit[] arrGuildTowerUnit = new GuildTowerUnit[cnt];

		for (int I = 0; I < cnt; ++I) {
			arrGuildTowerUnit [I] = ReadGuildTowerUnit (packet);
		}

		ChatUI chatUI = GameMgr.UI.Get ("UIChat") as ChatUI;

		if (chatUI) {
			chatUI.OpenGuildSupportDlg (result, cnt, arrGuildTowerUnit);
		}

		// The cool time and unit list are applied only when the target is this client's own PC;
		// the chat dialog opens regardless.
		if (GameMgr.PcOwn.IsMe (nTargetPcNo)) {
			GameMgr.Guild.RecvGuildTowerRemainCoolTime (resultGuildTowerUnitCoolTime);
			GameMgr.Guild.RecvGuildTowerUnitAll (arrGuildTowerUnit);
		}
			
		return true;
	}

	public static bool StructureGuildUnitRequest(TcpSession session, PacketReader packet)
	{
		if (GameMgr.ProcGame && GameMgr.Guild) {
			// The remaining cool time is set to the guild manager's ArmyCoolTime when this packet
			// arrives.
			GameMgr.Guild.RecvGuildTowerRemainCoolTime (GameMgr.Guild.ArmyCoolTime);
		}

		GameMgr.UI.CloseWaitIndicator ();

		GameMgr.Indicator.SendIndicator (IndicatorType.Guild,
			(byte)3,
			IndicatorMgr.s_ParamString [0] + GameMgr.PcOwn.PcLv);
		
		
		return true;
	}

	public static bool StructureGuildUnitDonate(TcpSession session, PacketReader packet)
	{
		
		return true;
	}

	public static bool StructureGuildUnitRemove(TcpSession session, PacketReader packet)
	{
		if (GameMgr.ProcGame && GameMgr.Guild) {
			GameMgr.Guild.RecvGuildArmyDecrease ();
		}
		return true;
	}


	public static bool StructureGuildBuffInfo(TcpSession session, PacketReader packet)
	{
		GuildBuffInfo info = new GuildBuffInfo ();
	
		info = ReadGuildBuffInfo (packet);
		// The buff record is followed by an auto-check flag, and all three values go to
		// RecvGuildBuffInfo.
		bool autoCheck = packet._Reader.ReadBoolean ();

		GameMgr.Guild.RecvGuildBuffInfo (info._Tid, info._RemainTimeSec, autoCheck);

		return true;
	}


	/// <summary>
	/// 자폭 의사 패킷
	/// </summary>
	public static bool StructureDestory(TcpSession session, PacketReader packet)
	{
		GameMgr.UI.CloseWaitIndicator ();

		// Destruction and the lab window refresh run only with both the game process and the build
		// manager present.
		if (GameMgr.ProcGame && GameMgr.Build) {
			GameMgr.Build.DestroyStructure ();

			AncientTowerLabUI ancientUI = GameMgr.UI.Get ("UIAncientTowerLab") as AncientTowerLabUI;

			// 유물 연구소 켜져있으면 UI 갱신
			if (ancientUI != null && ancientUI.IsOpen ()) {
				ancientUI.Callback_RefreshUI ();
			}
		}

		return true;
	}

	public static bool TutorialList(TcpSession session, PacketReader packet)
	{
		byte count = packet._Reader.ReadByte();

		for(int i = 0; i < count; i ++)
		{
			// A count byte is followed by that many 32-bit tutorial IDs. m_bReceiveTutorialList is
			// set only after all of them are added.
			GameMgr.Tutorial.AddTutorialList(packet._Reader.ReadUInt32());
		}

		GameMgr.Tutorial.m_bReceiveTutorialList = true;
		return true;
	}


	public static bool TutorialComplete(TcpSession session, PacketReader packet)
	{
		return true;
	}

	/// <summary>
	/// Worker record, 15 bytes: table ID, worker number, remaining seconds, structure number and a
	/// default-worker byte.
	/// </summary>
	public static WorkerObj ReadWorkerInfo (PacketReader packet)
	{
		WorkerObj workerinfo = new WorkerObj ();

		workerinfo._Tid                = packet._Reader.ReadUInt32 ();

		workerinfo._WorkerNo           = packet._Reader.ReadUInt32 ();
		workerinfo._RemainSec			= packet._Reader.ReadUInt32 ();
		workerinfo._StructureNo        = packet._Reader.ReadUInt16 ();
		workerinfo._bDefaultWorker      = packet._Reader.ReadByte ();

		return workerinfo;
	}

	public static bool WorkerObjList(TcpSession session, PacketReader packet)
	{
		byte cnt = packet._Reader.ReadByte ();

		// A zero count returns false before any worker record is read.
		if(cnt == 0)
		{
			// 미리 리셋을 했기 때문에 return false
			return false;
		}

		WorkerObj[] arrWorkerObj = new WorkerObj[cnt];

		for (byte I = 0; I < cnt; ++I) {
			arrWorkerObj [I] = ReadWorkerInfo (packet);
		}

		GameMgr.Worker.SetWorkerInfo (arrWorkerObj);

		return true;
	}

	public static bool WorkerObjUpdate(TcpSession session, PacketReader packet)
	{
		byte type = packet._Reader.ReadByte ();

		WorkerObj workerinfo = ReadWorkerInfo (packet);

		// The reason byte is cast to WorkerObjUpdateReason and passed with the single worker
		// record.
		GameMgr.Worker.UpdateWorkerInfo ((WorkerObjUpdateReason)type, workerinfo);

		return true;
	}



	/// <summary>
	/// Decodes a fixed-width UTF-16 little-endian field. It scans two bytes at a time for the first
	/// 0x0000 unit and decodes only the bytes before it; for example 41 00 42 00 00 00 gives "AB".
	/// A field with no terminator is decoded in full.
	/// </summary>
	public static string GetStringPacket(byte[] aByte)
	{
		int nSize = 0;

		string sBuffer;

		// An odd byte count cannot hold whole UTF-16 units, so it is logged and yields an empty
		// string.
		if (aByte.Length % 2 == 0) {
			for (; nSize < aByte.Length; nSize += 2) {
				if (aByte [nSize] == 0 && aByte [nSize + 1] == 0) {
					break;
				}
			}

			// nSize counts bytes, not characters, so a 34-byte field yields at most 17 characters.
			sBuffer = System.Text.Encoding.Unicode.GetString (aByte, 0, nSize);
		} else {
			Debug.LogFormat ("Received string's capacity is {0} bytes (not even number.)", aByte.Length);
			sBuffer = string.Empty;
		}

		return sBuffer;
	}

	/// <summary>
	/// Maps a numeric error code to its name through the shared m_Error table; callers compare the
	/// result with string literals.
	/// </summary>
	public static string GetError(uint errorid)
	{
		return m_Error.GetString (errorid);
	}

	/// <summary>
	/// Handles a negative acknowledgement: releases the lock, closes an open wait indicator, runs
	/// per-TR recovery, forwards the error unless suppressed, and drops the pending-ack entry.
	/// </summary>
	public static bool Nak(TcpSession session, PacketReader packet)
	{
		ushort nFromTR = packet._Reader.ReadUInt16();
		uint dErrCode   = packet._Reader.ReadUInt32 ();
		long nSubNo = packet._Reader.ReadInt64 ();

		// The lock is keyed one below nFromTR, while RemoveWaitPacketAck at the end uses nFromTR
		// itself.
		session.RemoveLock ((ushort)(nFromTR - 1));

		WrapUIBase waitIndicatorUI = GameMgr.UI.Get ("UIWaitIndicator");

		if (waitIndicatorUI && waitIndicatorUI.IsOpen ()) {
			GameMgr.UI.CloseWaitIndicator ();
		}

		// Errors are forwarded by default; the cases below suppress forwarding, run a recovery
		// step, or both.
		bool bRelayError = true;

		switch(nFromTR)
		{
		case 7805:
		case 7806:
			bRelayError = false;
			break;

		case 6804:
		case 6805:
			// For these two TRs the build failure is reported with nSubNo narrowed to its low byte
			// (260 becomes 4), money is re-requested, and nothing is forwarded.
			GameMgr.Build.FailedToBuild ((byte)nSubNo);
			GameMgr.Network.SendPcMoney (2);
			bRelayError = false;
			break;
			
		case 7709:
		case 7711:
		case 7705:
			{
				// These TRs drop any pending battle-start callback but still forward the error.
				if (GameMgr.ProcGame.m_OnBattleStart != null) {
					GameMgr.ProcGame.m_OnBattleStart = null;
				}
			}
			break;

		case 6541:
			// This TR hides the seven-day entry and marks attendance as opened, without forwarding
			// the error.
			MainUI main = GameMgr.UI.Get ("UIMain") as MainUI;

			if (main != null) {
				main.SetActiveSevenDay (false);
			}

			GameMgr.PcOwn.m_IsOpendSevenAttendance = true;

			bRelayError = false;
			break;
		}

		// The display callback receives the original TR and code; this is skipped when forwarding
		// is suppressed or no callback is set.
		if (bRelayError && m_onDiaplay != null)
			m_onDiaplay (nFromTR, dErrCode);

		GameMgr.Connection.RemoveWaitPacketAck (nFromTR);

		return true;
	}

	public static bool TranmitBigTr(TcpSession session, PacketReader packet)
	{
		return true;
	}

	/// <summary>
	/// 파일 시간 정보 읽기
	/// </summary>
	/// <param name="packet">Packet.</param>
	public static System.Runtime.InteropServices.ComTypes.FILETIME ReadFileTime (PacketReader packet)
	{
		// The low 32 bits come first, then the high 32 bits, each read as a signed int into the
		// COM FILETIME struct. The guild raid history sorts compare these values after
		// TimeUtil.FileTimeToLong.
		System.Runtime.InteropServices.ComTypes.FILETIME comTime = new System.Runtime.InteropServices.ComTypes.FILETIME ();

		comTime.dwLowDateTime = packet._Reader.ReadInt32 ();
		comTime.dwHighDateTime = packet._Reader.ReadInt32 ();

		return comTime;
	}
}
