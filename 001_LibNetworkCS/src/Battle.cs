/*
 * Defines mutable records for battles: targets and their buffs, the bundles before and after a
 * battle, replays built from timed events, and small per-mode state records. Most types follow one
 * pattern: the constructor allocates owned sub-objects and fixed-size arrays sized by Global
 * constants, then calls Clear; Clear resets scalars and clears nested objects in place; CopyMember
 * overwrites this instance from another. Nested single objects are copied field by field into this
 * instance's own objects, while object arrays go through Array.Copy, which copies element
 * references, so after a copy both instances point at the same element objects. Array slots start
 * null and Clear skips null slots, leaving the count fields beside the arrays at 0.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

/// <summary>
/// Clear sets _StructureID to Global.g_uStructureNoDef (65535) rather than 0, so a reset object
/// carries 65535 there.
/// </summary>
public class BattleObject
{
    public UInt32			_Tid;
    public Byte				_Lv;
    public UInt16			_StructureID;
    public UInt16			_Cnt;

    public BattleObject()
    {
        Clear();
    }
    public void Clear()
    {
        _Tid		    = 0;
        _Lv				= 0;
		_StructureID	= Global.g_uStructureNoDef;
        _Cnt			= 0;
    }
    public void CopyMember(BattleObject o)
    {
        _Tid		    = o._Tid;
        _Lv				= o._Lv;
        _StructureID	= o._StructureID;
        _Cnt		    = o._Cnt;
    }
}

// 공격PC가 조회할 때 사용됨
public class BattleObjectEx : BattleObject
{
    public UInt16			_DeadCnt;

    /// <summary>
    /// BattleObject's constructor runs first and calls the base Clear; this body then runs the
    /// hiding Clear, which calls base.Clear again and zeroes _DeadCnt.
    /// </summary>
    public BattleObjectEx()
    {
        Clear();
    }
    /// <summary>
    /// Declared with new, so it hides rather than overrides: a call through a BattleObject
    /// reference runs only the base version and leaves _DeadCnt unchanged, and the same holds for
    /// CopyMember.
    /// </summary>
    public new void Clear()
    {
        base.Clear();
        _DeadCnt 		= 0;
    }
    /// <summary>
    /// Takes a BattleObjectEx, so base.CopyMember copies the four shared fields and only _DeadCnt
    /// is added here.
    /// </summary>
    public new void CopyMember(BattleObjectEx o)
    {
        base.CopyMember(o);
        _DeadCnt 	    = o._DeadCnt;
    }
}

/// <summary>
/// Holds a guild buff TID, an owned UpgradeBase copied field by field, and up to
/// Global.g_uBattlePcBuffCntMax (30) PC buff slots.
/// </summary>
public class BattleBuff
{
// db로부터 읽어들임
	public UInt32			_GuildBuffTid;
	public UpgradeBase		_GlobalBuff;
	
	public Byte				_PcBuffCnt;
	public PcBuffInfo[]		_PcBuffInfo;
	
	public BattleBuff() {
        // Both owned objects must exist before Clear runs, since Clear calls _GlobalBuff.Clear()
        // and indexes _PcBuffInfo; with either still null it would throw NullReferenceException.
        _GlobalBuff = new UpgradeBase();
        _PcBuffInfo = new PcBuffInfo[Global.g_uBattlePcBuffCntMax];
        Clear();
	}
	public void Clear() {
		_GuildBuffTid = 0;
		_GlobalBuff.Clear();
		_PcBuffCnt = 0;
		// Slots stay null until a PcBuffInfo is stored in them; null slots are skipped, and
		// existing entries are cleared in place rather than replaced.
		for ( Byte i = 0; i < Global.g_uBattlePcBuffCntMax; ++i ) {
			if (_PcBuffInfo[i] != null)
				_PcBuffInfo[i].Clear();
		}
	}
	public void CopyMember(BattleBuff o) {
		_GuildBuffTid = o._GuildBuffTid;
		_GlobalBuff.CopyMember(o._GlobalBuff);
		_PcBuffCnt = o._PcBuffCnt;
		// Copies all 30 references whatever _PcBuffCnt says, so this and o then share the same
		// PcBuffInfo objects and clearing one side's entries clears the other's; the destination
		// must be at least as long as o's array.
		Array.Copy(o._PcBuffInfo, _PcBuffInfo, o._PcBuffInfo.Length);
	}
}

/// <summary>
/// The opponent chosen for a battle, with its defending heroes, guild, buffs, three reward amounts
/// and a result byte.
/// </summary>
public class BattleTarget { // 선정될 파일들
// db로부터 읽어들임
	public Int64			_TargetNo;
	public String			_TargetPcNm;
	public UInt32			_MapTid;
	public Byte				_Race;
	public Byte				_Lv;
	public UInt32			_MainHero;
	public HeroInfo[]		_DefenceHero;
	
	public Int32			_TargetTrophy;
	public Byte				_Rank;
	public GuildInfo		_Guild;
	public BattleBuff		_Buff;
	
	public UInt64[]			_RewardMoney;
    public Byte				_Result;

	public BattleTarget() {
        // Fixed at three entries; Clear and CopyMember both loop over this length, so CopyMember
        // also needs o._RewardMoney to have at least three.
        _RewardMoney = new UInt64[3];
        // Global.g_uHeroDefenceCntMax is 3; the slots start null.
        _DefenceHero = new HeroInfo[Global.g_uHeroDefenceCntMax];
        _Guild = new GuildInfo();
        _Buff = new BattleBuff();
        Clear();
    }
    public void Clear() {
		_TargetNo = 0;
		_TargetPcNm = String.Empty;
		_MapTid = 0;
		_Race = 0;
		_Lv = 0;
		_MainHero = 0;
		for ( Int32 i = 0; i < Global.g_uHeroDefenceCntMax; ++i ) {
			if (_DefenceHero[i] != null)
				_DefenceHero[i].Clear();
		}
		_TargetTrophy = 0;
		_Rank = 0;
		_Guild.Clear();
		_Buff.Clear();
		_Result = 0;
		for ( Int32 i = 0; i < _RewardMoney.Length; ++i ) {
			_RewardMoney[i] = 0;
		}
	}
	public void CopyMember(BattleTarget o) {
		_TargetNo = o._TargetNo;
		_TargetPcNm = o._TargetPcNm;
		_MapTid = o._MapTid;
		_Race = o._Race;
		_Lv = o._Lv;
		_MainHero = o._MainHero;
		// Shares the HeroInfo objects with o, unlike _Guild and _Buff below, which are copied into
		// this instance's own objects.
		Array.Copy(o._DefenceHero, _DefenceHero, o._DefenceHero.Length);
		_TargetTrophy = o._TargetTrophy;
		_Rank = o._Rank;
		_Guild.CopyMember(o._Guild);
		// BattleBuff.CopyMember in turn shares its PC buff entries, so a copied target is only
		// partly independent of its source.
		_Buff.CopyMember(o._Buff);
		_Result = o._Result;
		for ( Int32 i = 0; i < _RewardMoney.Length; ++i ) {
			_RewardMoney[i] = o._RewardMoney[i];
		}
	}
}

// 타겟 버프
public class BattleTagetBuff
{
    // db로부터 읽어들임
    public Int64			_TargetNo;
    /// <summary>
    /// Count kept apart from the array, whose length the constructor sets to
    /// Global.g_uBattlePcBuffCntMax (30).
    /// </summary>
    public Byte				_PcBuffCnt;
    public PcBuffSmallInfo[]	_PcBuffInfo;
	
	public BattleTagetBuff() {
        _PcBuffInfo = new PcBuffSmallInfo[Global.g_uBattlePcBuffCntMax];
        Clear();
    }
    public void Clear() {
		// Resets to Global.g_sPcNoDef (-1) rather than 0, the same reset value BattleHistoryInfo
		// uses for _No.
		_TargetNo = Global.g_sPcNoDef;
		_PcBuffCnt = 0;
		for ( Byte i = 0; i < Global.g_uBattlePcBuffCntMax; ++i ) {
			if (_PcBuffInfo[i] != null)
				_PcBuffInfo[i].Clear();
		}
	}
	public void CopyMember(BattleTagetBuff o) {
		_TargetNo = o._TargetNo;
		_PcBuffCnt = o._PcBuffCnt;
		// Shares the PcBuffSmallInfo references with o, as BattleBuff does with its entries.
		Array.Copy(o._PcBuffInfo, _PcBuffInfo, o._PcBuffInfo.Length);
	}
}

// 전투 준비 서버로 전달
public class BattleReadyInfo { // 선정될 파일들
// db로부터 읽어들임
	public BattleTarget		_Target;

	public Int32			_VictoryTrophy;
	public Int32			_DefeatTrophy;

	public RewardInfo		_RewardInfo;
	public BattleBuff		_Buff;

    public Byte				_GuildTwUnitCnt;
    public GuildTowerUnit[]	_GuildTwUnit;
    public UInt16 _TargetStructureInfoCnt;
	public StructureInfo[]	_TargetStructureInfo;
	
	/// <summary>
	/// Allocates the target, reward and buff objects plus 8 guild tower unit slots and 512
	/// structure slots, all null until filled.
	/// </summary>
	public BattleReadyInfo() {
        _Target = new BattleTarget();
        _RewardInfo = new RewardInfo();
        _Buff = new BattleBuff();
        _GuildTwUnit = new GuildTowerUnit[Global.g_uGuildTowerUnitMax];
        _TargetStructureInfo = new StructureInfo[Global.g_uStructureCntMax];
        Clear();
    }
    public void Clear() {
		_Target.Clear();
		_VictoryTrophy = 0;
		_DefeatTrophy = 0;
		_RewardInfo.Clear();
		_Buff.Clear();
		_GuildTwUnitCnt = 0;
		for ( Int32 i = 0; i < _GuildTwUnit.Length; ++i ) {
			if (_GuildTwUnit[i] != null)
				_GuildTwUnit[i].Clear();
		}
		_TargetStructureInfoCnt = 0;
		for ( UInt16 i = 0; i < Global.g_uStructureCntMax; ++i ) {
			if (_TargetStructureInfo[i] != null)
				_TargetStructureInfo[i].Clear();
		}
	}
	/// <summary>
	/// The target, reward and buff are copied into this instance's objects, but the guild tower
	/// units and the 512 structure slots are shared with o by reference.
	/// </summary>
	public void CopyMember(BattleReadyInfo o) {
		_Target.CopyMember(o._Target);
		_VictoryTrophy = o._VictoryTrophy;
		_DefeatTrophy = o._DefeatTrophy;
		_RewardInfo.CopyMember(o._RewardInfo);
		_Buff.CopyMember(o._Buff);
		_GuildTwUnitCnt = o._GuildTwUnitCnt;
		Array.Copy(o._GuildTwUnit, _GuildTwUnit, o._GuildTwUnit.Length);
		_TargetStructureInfoCnt = o._TargetStructureInfoCnt;
		Array.Copy(o._TargetStructureInfo, _TargetStructureInfo, o._TargetStructureInfo.Length);
	}
}

/// <summary>
/// Outcome of a finished battle, holding up to Global.g_uBattleObjectCntMax (100) BattleObjectEx
/// entries next to the target and rewards.
/// </summary>
public class BattleResultInfo
//전투완료
{
	public UInt64			_InfoKey;
	public BattleTarget		_Target;
	
	public Int32			_ResultAtkTrophy;
	public Int32			_ResultDefTrophy;
	public RewardInfo	    _RewardInfo;
	public UInt32			_ElapsedTimeSec;
	public UInt32			_RunTimeSec;
    public Byte				_RevengeResult;
    public UInt32			_NextRelayTid;

	public Byte				_ObjectCnt;
	public BattleObjectEx[]	_Object;
	
	public BattleResultInfo() {
        _Target = new BattleTarget();
        _RewardInfo = new RewardInfo();
        _Object = new BattleObjectEx[Global.g_uBattleObjectCntMax];
        Clear();
    }
    public void Clear() {
		_InfoKey = 0;
		_Target.Clear();
		_ResultAtkTrophy = 0;
		_ResultDefTrophy = 0;
		_RewardInfo.Clear();
		_ElapsedTimeSec = 0;
		_RunTimeSec = 0;
		_RevengeResult = 0;
		_NextRelayTid = 0;
		_ObjectCnt = 0;
		for ( Int32 i = 0; i < _Object.Length; ++i ) {
			if (_Object[i] != null)
				_Object[i].Clear();
		}
	}
	public void CopyMember(BattleResultInfo o) {
		_InfoKey = o._InfoKey;
		_Target.CopyMember(o._Target);
		_ResultAtkTrophy = o._ResultAtkTrophy;
		_ResultDefTrophy = o._ResultDefTrophy;
		_RewardInfo.CopyMember(o._RewardInfo);
		_ElapsedTimeSec = o._ElapsedTimeSec;
		_RunTimeSec = o._RunTimeSec;
		_RevengeResult = o._RevengeResult;
		_NextRelayTid = o._NextRelayTid;
		_ObjectCnt = o._ObjectCnt;
		// Copies all 100 references, not just _ObjectCnt of them, so both results share the same
		// BattleObjectEx instances.
		Array.Copy(o._Object, _Object, o._Object.Length);
	}
}

public class BattleEvent //이벤트
{
	public UInt16			_Key;
    public BattleEventType	_Type;
	public UInt32			_TimeGoes;  //전쟁 시작 후 경과시간(ms)
    /// <summary>
    /// Position on the X/Z plane; Clear puts it back at 0, 0.
    /// </summary>
    public Single			_PosX;
    public Single			_PosZ;
    public BattleObject		_ResultObject;
    public Byte				_Index;
    public Byte				_GroupIndex;

    public BattleEvent() {
        _ResultObject = new BattleObject();
        Clear();
    }
    public void Clear() {
		_Key = 0;
		_Type = BattleEventType.None;
		_TimeGoes = 0;
		_PosX = 0;
		_PosZ = 0;
		_ResultObject.Clear();
        _Index = 0;
        _GroupIndex = 0;
    }
    public void CopyMember(BattleEvent o) {
		_Key = o._Key;
		_Type = o._Type;
		_TimeGoes = o._TimeGoes;
		_PosX = o._PosX;
		_PosZ = o._PosZ;
		// Copied field by field into this event's own BattleObject, so the two events do not share
		// it.
		_ResultObject.CopyMember(o._ResultObject);
        _Index = o._Index;
        _GroupIndex = o._GroupIndex;
    }
}

/// <summary>
/// Holds a battle's attacker, target, random seed, run time, buffs, guild tower units, up to 512
/// events and up to 512 structures.
/// </summary>
public class BattleReplay //리플레이
{
	public UInt64				_InfoKey; // 값대입 안함 - DB 저장용
    public Byte					_Type; // 같은 데이터인데 사용처가 다르므로 확실히 구분짓자
    /// <summary>
    /// Clear sets this to -1, the same value as Global.g_sPcNoDef, rather than 0.
    /// </summary>
    public Int64				_AtkNo;
	public BattleTarget			_Target;

// db로부터 읽어들임
	public Int32				_RandSeed; //임의수
	public UInt32				_RunTimeSec;
	public BattleBuff			_Buff;

	public Byte					_GuildTwUnitCnt;
	public GuildTowerUnit[]		_GuildTwUnit;
    public UInt32				_EventCnt; //이벤트 개수
    /// <summary>
    /// Up to Global.g_uBattleEventMax (512) events; _EventCnt is kept beside it as a UInt32.
    /// </summary>
    public BattleEvent[]		_aEvent;
    public UInt16				_StructureCnt;
    public StructureInfo[]		_aStructure;

	public BattleReplay() {
        _Target = new BattleTarget();
        _Buff = new BattleBuff();
        _GuildTwUnit = new GuildTowerUnit[Global.g_uGuildTowerUnitMax];
        _aEvent = new BattleEvent[Global.g_uBattleEventMax];
        _aStructure = new StructureInfo[Global.g_uStructureCntMax];
        Clear();
    }
    public void Clear() { //값 초기화
		_InfoKey = 0;
		
		_Type = 0;
		_AtkNo = -1;
		_Target.Clear();
		
		_RandSeed = 0;
		_RunTimeSec = 0;
		_Buff.Clear();
		
		_GuildTwUnitCnt = 0;
		for ( Int32 i = 0; i < _GuildTwUnit.Length; ++i ) {
			if (_GuildTwUnit[i] != null)
				_GuildTwUnit[i].Clear();
		}
		
		_EventCnt = 0;
		for ( Int32 i = 0; i < _aEvent.Length; ++i ) {
			if (_aEvent[i] != null) // g_uBattleEventMax 개수(512개)만큼 초기화 수행함
				_aEvent[i].Clear();
		}
		
		_StructureCnt = 0;
		for ( UInt16 i = 0; i < _aStructure.Length; ++i ) {
			if (_aStructure[i] != null)
				_aStructure[i].Clear();
		}
	}
	/// <summary>
	/// Scalars and the owned target and buff are copied by value, but the three arrays by
	/// reference, so changing a copied replay's events changes the source's events too.
	/// </summary>
	public void CopyMember(BattleReplay o) {
		_InfoKey = o._InfoKey;
		
		_Type = o._Type;
		_AtkNo = o._AtkNo;
		_Target.CopyMember(o._Target);
		
		_RandSeed = o._RandSeed;    // 리플레이에서 사용하는 난수
		_RunTimeSec = o._RunTimeSec;
		_Buff.CopyMember(o._Buff);
		
		_GuildTwUnitCnt = o._GuildTwUnitCnt;
		Array.Copy(o._GuildTwUnit, _GuildTwUnit, o._GuildTwUnit.Length);
		
		_EventCnt = o._EventCnt;
		Array.Copy(o._aEvent, _aEvent, o._aEvent.Length);
		
		_StructureCnt = o._StructureCnt;
		Array.Copy(o._aStructure, _aStructure, o._aStructure.Length);
	}
}


//영지전 시 필요한 점령지 구조체
public class BattleOccupation
{
	public UInt32           _Tid;						// 구조물Tid
	public Byte				_State;						// 0000(우선순위) 00(선점) 00(결과)

	public UInt32			_InvasionTid;				// 점령 중인 병력Tid
	public UInt32			_CollectElapsedTimeSec;		// 자원획득 경과시간
	public UInt32			_InvadeRemainTimeSec;		// 점령 중일 때만 남은 시간이 의미 있음(faster와 연계함)

	public Byte				_CollectType;				// 획득할 자원(float 비율에서 ulong 정수로 환산함 주의!)
	public Byte				_CollectKind;				// 획득자원의 종류
	public UInt64			_CollectValue;				// 획득할 자원의 양(종류별 전부 합쳐진 값)


	/// <summary>
	/// The class owns no nested objects, so construction only resets the scalar fields.
	/// </summary>
	public BattleOccupation()
	{
		Clear();
	}

	/// <summary>
	/// All eight fields go back to 0, including _State, so every bit group described on that field
	/// reads 0.
	/// </summary>
	public void Clear()
	{
        _Tid						= 0;
        _State						= 0;

		_InvasionTid				= 0;
		_CollectElapsedTimeSec		= 0;
		_InvadeRemainTimeSec		= 0;
		
		_CollectType				= 0;
		_CollectKind				= 0;
		_CollectValue				= 0;
	}

	public void CopyMember(BattleOccupation o)
	{	
        _Tid						= o._Tid;
        _State						= o._State;

		_InvasionTid				= o._InvasionTid;
		_CollectElapsedTimeSec		= o._CollectElapsedTimeSec;
		_InvadeRemainTimeSec		= o._InvadeRemainTimeSec;

		_CollectType				= o._CollectType;
		_CollectKind				= o._CollectKind;
		_CollectValue				= o._CollectValue;
	}
}

//공성전 시 필요한 구조체
public class BattleRival
{
	public UInt32           _Tid;						// 구조물Tid
	public UInt32			_OpenRemainTimeSec;			// 잠금 해제까지 남은 시간

	public bool				_IsAleadyClear;				// 해당 라이벌을 이전에 완료했는지 여부


	public BattleRival()
	{
		Clear();
	}

	public void Clear()
	{
        _Tid						= 0;
		_OpenRemainTimeSec			= 0;

		_IsAleadyClear				= false;
	}

	/// <summary>
	/// A plain value copy; the class holds no references.
	/// </summary>
	public void CopyMember(BattleRival o)
	{
        _Tid						= o._Tid;
		_OpenRemainTimeSec			= o._OpenRemainTimeSec;

		_IsAleadyClear				= o._IsAleadyClear;
	}
}

// 전투 전적을 위한 구조체
public class BattleHistoryInfo
{
	public UInt64			_InfoKey;

	public FILETIME			_StartTime;					// 전투시작시각
	public Byte				_Type;						// 어떤 유형의 전투인지?
	public Byte				_Result;					// 전투 결과
	public Int64			_No;						// 대상 PC의 번호
	public String			_Nm;						//          이름
	public Byte				_Race;						//          종족
	public Byte				_Lv;						//          레벨
	public Int32			_Trophy;					//          트로피
	public Byte				_Rank;						//          랭킹
	public UInt32			_HeroTid;					//	자신의 영웅 종류


	public BattleHistoryInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_InfoKey					= 0;

		// FILETIME is a struct, so Clear zeroes its two 32-bit halves in place and CopyMember
		// copies it by plain assignment.
		_StartTime.dwLowDateTime	= 0;
		_StartTime.dwHighDateTime	= 0;
		_Type						= 0;
		_Result						= 0;
		// Resets to Global.g_sPcNoDef (-1), so 0 is not the reset value for the PC number.
		_No							= Global.g_sPcNoDef;
		_Nm							= string.Empty;
		_Race						= 4;
		_Lv							= 0;
		_Trophy						= 0;
		_Rank						= 0;
		_HeroTid					= 0;
	}

	public void CopyMember(BattleHistoryInfo o)
	{	
		_InfoKey					= o._InfoKey;

		_StartTime					= o._StartTime;
		_Type						= o._Type;
		_Result						= o._Result;
		_No							= o._No;
		_Nm							= o._Nm;
		_Race						= o._Race;
		_Lv							= o._Lv;
		_Trophy						= o._Trophy;
		_Rank						= o._Rank;
		_HeroTid					= o._HeroTid;
	}
}

public class BattleIntrusionEvent
{
	public UInt32			_Tid;
	public Byte				_Lv;
	public UInt32			_OccupationTid;
	public UInt32			_EndRemainSec;
	public Byte				_TryCnt;



	public BattleIntrusionEvent()
	{
		Clear();
	}

	public void Clear()
	{
        _Tid						= 0;
		_Lv							= 0;
		_OccupationTid				= 0;
		_EndRemainSec				= 0;
		_TryCnt						= 0;
	}

	public void CopyMember(BattleIntrusionEvent o)
	{	
        _Tid						= o._Tid;
		_Lv							= o._Lv;
		_OccupationTid				= o._OccupationTid;
		_EndRemainSec				= o._EndRemainSec;
		_TryCnt						= o._TryCnt;
	}
};

public class BattleSingleRaid
{
	public UInt32			_Tid;
	public Byte				_State;							// IDC(진입 가능), Invading(공략 중인), Complete(공략 완료)
	public Int32			_BossHP;
	public UInt16			_TryCnt;
	public UInt32			_DestroyedCnt;
	public UInt32			_PlacedCnt;
	/// <summary>
	/// Stored independently of _DestroyedCnt and _PlacedCnt; nothing here derives it from them.
	/// </summary>
	public Single			_DestroyRate;


	public BattleSingleRaid()
	{
		Clear();
	}

	public void Clear()
	{
        _Tid						= 0;
		_State						= 0;
		_BossHP						= 0;
		_TryCnt						= 0;
		_DestroyedCnt				= 0;
		_PlacedCnt					= 0;
		_DestroyRate				= 0;
	}

	public void CopyMember(BattleSingleRaid o)
	{
        _Tid						= o._Tid;
		_State						= o._State;
		_BossHP						= o._BossHP;
		_TryCnt						= o._TryCnt;
		_DestroyedCnt				= o._DestroyedCnt;
		_PlacedCnt					= o._PlacedCnt;
		_DestroyRate				= o._DestroyRate;
	}
}

public class BattleRelay
{
	public Byte				_ClearStageCnt;
	/// <summary>
	/// Allocated by the field initializer, which runs before the constructor body, so Clear can
	/// already index it.
	/// </summary>
	public UInt32 []		_Tid = new UInt32[Global.g_uBattleRelayStageCntMax];

	public BattleRelay()
	{
		Clear();
	}

	public void Clear()
	{
		// Global.g_uBattleRelayStageCntMax is 3, so the loop resets three stage TIDs.
		for ( Int32 iStage = 0; iStage < (Int32)Global.g_uBattleRelayStageCntMax; ++iStage )
			_Tid[iStage] = 0;

		_ClearStageCnt				= 0;
	}

	public void CopyMember(BattleRelay o)
	{
		// Copies element by element into this object's own array; the values are UInt32, so
		// nothing is shared with o.
		for ( Int32 iStage = 0; iStage < (Int32)Global.g_uBattleRelayStageCntMax; ++iStage )
			_Tid[iStage] = o._Tid[iStage];

		_ClearStageCnt				= o._ClearStageCnt;
	}
}

public class BattleStair
{
	public UInt32			_Tid;
	public Byte				_Lv;
	public Byte				_MaxLv;

	public BattleStair()
	{
		Clear();
	}

	public void Clear()
	{
        _Tid						= 0;
		_Lv							= 0;
		_MaxLv						= 0;
	}

	public void CopyMember(BattleStair o)
	{
        _Tid						= o._Tid;
		_Lv							= o._Lv;
		_MaxLv						= o._MaxLv;
	}
}

public class BattleAncient
{
	public UInt32			_Tid;
	public UInt16			_BossNo;
	public UInt32			_RewardRate;

	public BattleAncient()
	{
		Clear();
	}

	public void Clear()
	{
        _Tid						= 0;
		// Resets to ushort.MaxValue (65535) instead of 0, so 0 stays distinct from the reset
		// value.
		_BossNo						= ushort.MaxValue;
		_RewardRate					= 0;
	}

	public void CopyMember(BattleAncient o)
	{
        _Tid						= o._Tid;
		_BossNo						= o._BossNo;
		_RewardRate					= o._RewardRate;
	}
}

/// <summary>
/// Has no constructor, so until Clear runs _PcNm is null and the numbers are 0, unlike the other
/// records here whose constructors call Clear.
/// </summary>
public class BattleFriendlyChatHistory
{
	public	ulong					_BattleInfoKey;		// 접속종료 후에도 매치하기 위해 리플레이의 InfoKey
	public	string					_PcNm;				// 상대 유저명
	public	byte					_Result;

	
	public void Clear()
	{
		_BattleInfoKey				= 0;
		_PcNm						= string.Empty;
		_Result						= 0;
	}

	public void CopyMember(BattleFriendlyChatHistory o)
	{
		_BattleInfoKey				= o._BattleInfoKey;
		_PcNm						= o._PcNm;
		_Result						= o._Result;
	}
}
