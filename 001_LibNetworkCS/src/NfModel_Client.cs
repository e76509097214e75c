/// <summary>
/// Declares the enumerations the client model shares for accounts, achievements, battles, the cash
/// shop, chat, content option keys, content switches, creatures, friends, events and gifts. Many
/// members are aliases, several names bound to one value, so a switch cannot list two of them as
/// separate cases, and Enum.ToString on such a value may give any of its names. A member without an
/// explicit value takes the previous member's value plus one, and that previous member may itself
/// be an alias; the worked values below follow this rule. A Max member counts the values before it
/// only where nothing larger follows it.
/// </summary>
public enum AccountType : byte
{
    Block = 0,
    Player,
    Manager,
    Monitor,
    /// <summary>
    /// Max = 4, the number of account types, since Block to Monitor run 0 to 3.
    /// </summary>
    Max,
}

public enum AchieveBattleKind
{
	Play		= 0, // 배틀 플레이 횟수
	Win			= 1, // 승리 횟수
	WinHighTrophy = 2, // 나보다 높은 트로피를 가진 상대와 전투 승리 횟수
	Defend		= 3, // 디펜스 횟수
	Trophy		= 4, // 달성한 트로피 숫자
	Rank		= 5, // 달성한 최고 등급 TID
	OccupyCnt	= 6, // 점령 횟수
	/// <summary>
	/// Max = 7 follows OccupyCnt = 6, so it counts the battle achievement kinds.
	/// </summary>
	Max,
}

public enum AchieveCreatureKind
{
	Lv = 0,
	Max,
}

public enum AchievePcKind
{
	PcLv			= 0, // PC 레벨
	PcDailyQuest	= 1, // 일일퀘스트 달성 횟수
	PcMoney			= 2, // PC가 보유 가능한 최대 자원량
	PcMoneyGatherCnt = 3, // 주운 자원 회수
	PcRune			= 4, // PC가 보유 가능한 최대 룬석 량
	/// <summary>
	/// Named PcMax rather than Max; its value is 5.
	/// </summary>
	PcMax,
}

public enum AchieveStructureKind
{
	Lv = 0,
	Max,
}

public enum AchieveType
{
	Pc = 0,
	Structure,
	Gather,
	Battle,
	Max,
}

public enum AncientItemType : byte
{
	SageStone = 0,
	/// <summary>
	/// Min aliases SageStone at 0; with Max and Amount both 5, a loop from Min to below Max visits
	/// all five items.
	/// </summary>
	Min       = SageStone,
	Elixir,
	BurningStone,
	Mercury,
	BlessingWater,
	Max,
	Amount = Max,
}

public enum AuthType : byte {
	Facebook = 0,
	GooglePlay,
	GameCenter,			// ios
	Kakao,
	Line,
	Max,
}

/// <summary>
/// Upper-case MAX here; None = 0 precedes three difficulties, so MAX = 4.
/// </summary>
public enum BattleAncientDifficulty : byte {
	None		= 0,
	Beginner,
	Intermediate,
	High,
	MAX,
}

public enum BattleEventType : byte {
	None			= 0,
	/// <summary>
	/// Each alias takes its preceding member's value and the next implicit member continues from
	/// it: DropType_Left = 1, so AtkDropRight = 2; the chain ends with Back = 13 and Max = 14.
	/// </summary>
	AtkDropLeft,
	DropType_Left = AtkDropLeft,
	AtkDropRight,
	DropType_Right = AtkDropRight,
	AtkDropFront,
	DropType_Front = AtkDropFront,
	AtkObjectDie,
	/// <summary>
	/// DestroyCreature, MonKilled and STRUCTURE_DEAD all equal AtkObjectDie = 4; DefObjectDie after
	/// them is 5.
	/// </summary>
	DestroyCreature = AtkObjectDie,
	MonKilled = AtkObjectDie,
	STRUCTURE_DEAD = AtkObjectDie,
	DefObjectDie,
	DestroyStructure = DefObjectDie,
	EnemyMonKilled = DefObjectDie,
	STRUCTURE_DESTORY = DefObjectDie,
	AtkObjectRevival,
	DefObjectRevival,
	AtkHeroSkillUse,
	USE_ACTIVE_SKILL = AtkHeroSkillUse,
	UseHeroActiveSkill = AtkHeroSkillUse,
	DefHeroSkillUse,
	RaceSkillUse,			// Ability 발동
	UseHeroRaceSkill = RaceSkillUse,
	UseRaceSkill = RaceSkillUse,
	WaveStart,
	DefenceStartWave = WaveStart,
	WaveEnd,
	DefenceEndWave = WaveEnd,
	Back,
	BattleBack = Back,
	Max,
}

public enum BattleOccupationInvadeResult : byte {
	Success			= 0,		// 성공
	Fail,						// 실패
}

public enum BattleOccupationKind : byte {
	Normal			= 0,
	Invasion,
}

public enum BattleOccupationState : byte {
	Close			= 0,		// 시작 전
	/// <summary>
	/// None and NotOccupied equal Close = 0; Open then continues at 1, Occupation at 2 and Loss at
	/// 3, just before the explicit Event = 4.
	/// </summary>
	None			= Close,
	NotOccupied		= Close,
	Open,						// 전투 가능
	Normal = Open,
	Opend = Open,
	Occupation,
	Occupy = Occupation,
	Loss,
	Event			= 4,
	Invasion		= 5,
	LockResource	= 6,
	WasteResource	= 7,
}

public enum BattleOccupationType : byte {
	Home			= 0,		// 타운홀
	Normal			= 1,
	Event			= 2,		// 이벤트맵 - 일정 시간만 열리는 맵
	/// <summary>
	/// Max = 3, yet Camp = 4 and Condition = 5 come after it, so Max is not an upper bound for this
	/// enum.
	/// </summary>
	Max,
	Camp			= 4,
	Condition		= 5,
}

public enum BattleOccupationUpgradeState : byte {
	Start			= 0,
	Cancel			= 1,
	End				= 2,
}

public enum BattlePvPSearchType : byte {
    CoolTime    = 0,   // 쿨타임을 이용한 검색
    SearchCash  = 1,   // 검색권을 이용한 검색
    Perfect     = 2,   // 견제(완전 검색)
}

public enum BattleResultType : byte {
	None						= 0,
	NONE						= None,
	Victory						= 1,	// 승리
	BATTLE_RESULT_WIN			= Victory,
	VICTORY						= Victory,
	WIN							= Victory,
	Defeat						= 2,	// 패배
	DEFEAT						= Defeat,
	/// <summary>
	/// ATTACK_INTERRUPT = 3 has no aliases, unlike the other results.
	/// </summary>
	ATTACK_INTERRUPT			= 3,
}

public enum BattleSingleRaidState : byte {
	Close						= 0,			// 시작 전
	Open						= 1,
	Play						= 2,
	Clear						= 3,
}

public enum BattleStoneType : byte {
	/// <summary>
	/// Current and Battle both mean 0; Max is set to 2 explicitly.
	/// </summary>
	Current							= 0,		// 보유 중인 배틀 스톤
	Battle							= Current,
	Daily							= 1,		// 오늘 획득한 배틀 스톤
	Max								= 2,
}

public enum BattleTrophyType : byte {
	AtkVictory		= 0,		// 공격측 승리
	AtkDefeat		= 1,		// 공격측 패배
	DefVictory		= 2,		// 방어측 승리
	DefDefeat		= 3,		// 방어측 패배
	/// <summary>
	/// Four attacker and defender outcomes numbered 0 to 3, so Max = 4.
	/// </summary>
	Max,
}

public enum BattleType : byte {
	/// <summary>
	/// Byte-backed: core types take 0 to 11, many with several names, Max is 12, further types run
	/// 13 to 48 and ENUM_NUM is 49.
	/// </summary>
	None			= 0,
	// 기본
	Occupation		= 1,		// 기본 선계(점령전)
	BattleOccupation	= Occupation,
	OCCUPATION		= Occupation,
	OCCPATYOIN		= Occupation,
	Occupy			= Occupation,
	OCCUPY			= Occupation,
	OccupationWar	= Occupation,
	OCCUPATION_GATHER	= Occupation,
	PvP				= 2,		// 경쟁(선괴환영단전)
	VERSUS			= PvP,
	Versus			= PvP,
	UserVSUser		= PvP,
	USER			= PvP,
	VERSUS_GRADE	= PvP,
	SERVER_LEAGUE	= PvP,
	TrophyBattle	= PvP,
	Rival			= 3,		// 견제(차기왕국전)
	REPLAY_RIVAL	= Rival,
	Defence			= 4,		// 방어전
	BattleDefence	= Defence,
	DEFENCE			= Defence,
	DEFENSE			= Defence,
	// 이벤트
	GuildWar		= 5,		// 길드전
	GUILD_WAR		= GuildWar,
	GuildWarType	= GuildWar,
	ClanWar			= GuildWar,
    //  중계전
    Relay           = 6,
    BATTLE_RELAY    = Relay,
    EventMode_Relay = Relay,
    EventRelay      = Relay,
    RELAY           = Relay,
	SingleRaid		= 7,		// 다크포레스트(혼돈의숲)
	BATTLE_SINGLE_RAID	= SingleRaid,
	EventMode_SingleRaid	= SingleRaid,
	EventSingleRaid	= SingleRaid,
	RAID			= SingleRaid,
	Stair			= 8,		// 창백한 말
	BATTLE_STAIR	= Stair,
	EventMode_Stair	= Stair,
	EventStair		= Stair,
	GuildRaid		= 9,		// 길드레이드
	GUILD_RAID		= GuildRaid,
	GuildRaidHistory	= GuildRaid,
	Friendly		= 10,		// 친선전
	Ancient			= 11,		// 고대유적전
	ANCIENT			= Ancient,
	ANCIENT_WAR		= Ancient,
	AncientOccupation	= Ancient,
	EventAncient	= Ancient,
	/// <summary>
	/// Max = EventAncient + 1 = 12, and MAX aliases it; every value from ARENA = 13 onward is
	/// larger, so neither bounds the enum.
	/// </summary>
	Max,
	MAX = Max,
	ARENA			= 13,
	OccupationEvent	= 14,
	BATTLE_OCCUPATION_EVENT	= OccupationEvent,
	BeOccupied		= 15,
	CAMPAIGN		= 16,
	CHIEFTAIN		= 17,
	DAILY			= 18,
	DUEL			= 19,
	DUNGEONPVP		= 20,
	DefenceBot		= 21,
	DefenceRival	= 22,
	EMPIRE			= 23,
	ExterminationBot	= 24,
	ExterminationRival	= 25,
	FIND_GHOST		= 26,
	GUILD_RAID_TEST	= 27,
	GUILD_RANKING	= 28,
	INFINITIVE		= 29,
	INVASION		= 30,
	ISLAND			= 31,
	ISLAND_BOSS		= 32,
	ISLAND_CHIEFTAIN	= 33,
	ISLAND_RELAY	= 34,
	ISLAND_STAIR	= 35,
	IcebreakAttack	= 36,
	MYROOM_PVP		= 37,
	/// <summary>
	/// MyRevenge equals PvP, 2, and Scout below does too, so no member holds 38 or 42, and value 2
	/// carries ten names in all.
	/// </summary>
	MyRevenge		= PvP,
	QUEST			= 39,
	ReportBattle	= 40,
	ResourceRival	= 41,
	Scout			= PvP,
	Separate		= 43,
	Siege			= 44,
	SiegeExp		= 45,
	TUTORIAL		= 46,
	Try				= 47,
	VISIT			= 48,
	/// <summary>
	/// ENUM_NUM = 49 is one above VISIT = 48, the largest other member.
	/// </summary>
	ENUM_NUM		= 49,
}


public enum CashChargeType : byte {
	Free			= 0,	// 무료
	Gift,					// 선물
	Prepay,					// 충전 -> 유료
}

/// <summary>
/// Values 0 to 8, each after 0 with a second name; 1 to 4 limit per PC and 5 to 8 are the matching
/// per-account limits, in the same day, week, month, once order.
/// </summary>
public enum CashShopBuyLimitType
{
	None		= 0,		// 제한 없음
	PcDay		= 1,		// PC별 일일 1회
	Daily		= PcDay,
	PcWeek		= 2,		// PC별 주간 1회
	Weekly		= PcWeek,
	PcMonth		= 3,		// PC별 월간 1회
	Monthly		= PcMonth,
	PcOnce		= 4,		// PC 계정 평생 1회
	ForeverFirst	= PcOnce,
	UserDay		= 5,		// 계정별 일일 1회
	Ever_Daily	= UserDay,
	UserWeek	= 6,		// 계정별 주간 1회
	Ever_Weekly	= UserWeek,
	UserMonth	= 7,		// 계정별 월간 1회
	Ever_Monthly	= UserMonth,
	UserOnce	= 8,		// 계정 평생 1회
	JoinDeviceFirst	= UserOnce,
}

public enum CashShopSellFlag
{
	/// <summary>
	/// Single-bit values 1 to 32 meant to be ORed, e.g. CanBuy | Hot | CanGift = 1 + 4 + 32 = 37,
	/// and tested with (value &amp; flag) != 0. Without a Flags attribute, ToString on 37 yields
	/// the number, not the names.
	/// </summary>
	CanBuy			= 1 << 0,		// 구매 가능( SellFrom ~ SellTo 이내에만 유효 )
	Event			= 1 << 1,		// 이벤트
	Hot				= 1 << 2,		// 인기 상품 표시
	Package			= 1 << 3,		// 패키지(시간제, 영구)
	DayPackage		= 1 << 4,		// 데이패키지 (7개 세트)
	CanGift			= 1 << 5,		// 선물하기 가능
}

public enum CashShopType
{
	GameCash = 0,	// 게임캐시로 구매되는 아이템
	IAP = 1,		// IAP 인앱상품
	IAPCash = 2		// IAP 게임캐시 상품
}

public enum CashType : byte {
	Account = 0,
	Character,
}

/// <summary>
/// Four bits, 1, 2, 4 and 8. Apart from FlagNone, NONE and UpgradeTime, every other name aliases
/// one of these bits, ten of them FlagTime = 1.
/// </summary>
public enum CashUseFlag : byte {
	FlagNone		= 0,
	NONE			= FlagNone,
	FlagTime		= 1 << 0,
	/// <summary>
	/// UpgradeTime = 4 | 8 = 12 and refers to members declared further down, which C# enum
	/// initializers allow; the FlagTime bit is not part of it.
	/// </summary>
	UpgradeTime		= FlagLackMoney | FlagWorker,	// cash for the money or workers lacking: the upgrade still runs its time
	BuildTime		= FlagTime,
	BuildFree		= FlagTime,
	Apply			= FlagTime,
	Boost			= FlagTime,
	CASH			= FlagTime,
	EnableUseCash	= FlagTime,
	Force			= FlagTime,
	IsCash			= FlagTime,
	Use				= FlagTime,
	Upgrade			= FlagTime,
	FlagWholeMoney	= 1 << 1,
	UpgradeFee		= FlagWholeMoney,
	FlagLackMoney	= 1 << 2,
	Money			= FlagLackMoney,
	FlagWorker		= 1 << 3,
	Worker			= FlagWorker,
}


/// <summary>
/// Uint-backed reason codes grouped in thousand blocks by source: 0s general, 1000s structures,
/// 2000s units, 3000s heroes, 4000 achievements, 5000s upgrades, 6000s battle, 7000s guild, 8000
/// special creatures, 9000s shop. The codes are plain numbers, so a new reason needs a value not
/// yet used in its block.
/// </summary>
public enum ChangeReason : uint {	
	// 소스 : 구매
	Purchase					= 0, // 구매
	Event						= 1, // 이벤트	
	Rank						= 2,
	Gather						= 3,
	Command						= 4, // 운영진 커맨드
	Gift						= 5, // 선물
	// 소스 : 건축	
	StructureBuild				= 1000,	// 건설
	StructureUpgrade			= 1001,	// 업그레이드
	StructureProduce			= 1002,	// 병력 생산 시작
	// 소스 : 유닛	
	UnitUpgrade					= 2000,	// 업그레이드
	UnitProduce					= 2001,	// 병력 생산 시작
	// 소스 : 영웅	
	HeroBuy						= 3000,	// 구입
	HeroLvUp					= 3001,	// Lv 증가
	HeroSkillLvUp				= 3002,	// 스킬 Lv 증가
	HeroBuySp					= 3003,	// SP 구매
	HeroRevival					= 3004,	// 부활
	// 소스 : 업적	
	Achieve						= 4000,
	// 인족/마족/정령 소스
	UpgradeGB					= 5000,					// 진천뢰 업그레이드
	UpgradeRaceSkill			= 5001,					// 종족 어빌리티 업그레이드
	// 배틀
	Battle						= 6000,					// 배틀 보상
	BattleReady					= 6001,				// 배틀 준비 패킷
	BattleSearch				= 6002,				// 배틀 상대 찾기
	BattleOccupationUpgrade		= 6003,				// 배틀 점령본진 업글
	BattleOccupationCollect		= 6004,				// 배틀 점령본진 징수
	BattleEmpty					= 6005,				// 배틀 (자원 Empty) - Day
	BattlePvPPerfect			= 6006,				// 배틀 PvP 견제
	BattleOccupation			= 6007,				// 배틀 기본
	BattlePvP					= 6008,				// 배틀 PvP
	BattleRival					= 6009,				// 배틀 Rival(차기-왕국전)
	BattleDefence				= 6010,				// 배틀 Defence
	BattleRelay					= 6011,				// 배틀 Relay	// 중계전
	BattleSingleRaid			= 6012,				// 배틀 SingleRaid(다크포레스트)
	BattleStair					= 6013,				// 배틀 Stair(창백한 말)
	BattleGuildRaid				= 6014,				// 배틀 Guild Raid
	// 배틀 소모 소스
	BattleOccupationReady		= 6015,			// 점령본진 배틀 준비 패킷
	BattlePvPReady				= 6016,			// PvP 배틀 준비 패킷
	BattleRivalReady			= 6017,			// 차기왕국(Rival) 배틀 준비 패킷
	BattleDefenceReady			= 6018,			// 디펜스 배틀 준비 패킷
	BattleRelayReady			= 6019,			// 중계전 배틀 준비 패킷
	BattleSingleRaidReady		= 6020,			// 다크포레스트 배틀 준비 패킷
	BattleStairReady			= 6021,			// 창백한 말 배틀 준비 패킷
	BattleGuildRaidReady		= 6022,			// 길드레이드 배틀 준비 패킷
	
	// 고대유적
	BattleAncient					= 6023,				// 배틀 고대유적
	BattleAncientReady				= 6024,			// 고대유적 배틀 준비 패킷
	// 길드
	GuildCreate					= 7000,					// 길드 생성
	GuildUnitRequest			= 7001,				// 길드 병력 요청
	GuildMedalBuffBuy			= 7002,				// 길드 버프 구입
	GuildMedalGift				= 7003,				// 길드 메달 선물
	WorkerRequest				= 7004,				// 길드 일꾼 요청
	GuildWarApply				= 7005,				// 길드전 신청
	GuildWarReward				= 7006,				// 길드전 보상
	GuildRaidStart				= 7007,				// 길드레이드 시작
	GuildRaidReward				= 7008,				// 길드레이드 보상
	GuildUpdateName				= 7009,				//길드 이름 변경
	// 특수 몬스터	
	UniqueCreatureDonateWorker	= 8000,			// 일꾼 기부받기
	// 상점
	ShopPayment					= 9000,					// 상점에 낼돈
	ShopBuy						= 9001,					// 상점에 사기
	ShopRefresh					= 9002,					// 상점에 리프레쉬
	ShopOpenFreeBox				= 9003,
	// 일꾼 자원 보충 오브젝트
	WorkerObjBuy				= 9004,				// 일꾼 오브젝트 구매
}

public enum ChatGuildKind : byte
{
	Normal				= 0, // 채팅
	DEFAULT				= Normal,
	DEFAULT_2			= Normal,
	JoinNtf				= 1, // 길드 가입 알림 (Main) 
	JoinAutoNtf			= 2, // 길드 가입 알림 (마을 채팅) 
	JoinReq				= 3, // 길드 가입 요청
	GUILD_JOIN			= JoinReq,
	REQ_JOIN			= JoinReq,
	JoinAccept			= 4, // 길드 가입 수락
	GUILD_JOIN_PERMISSION	= JoinAccept,
	JoinReject			= 5, // 길드 가입 거절
	GUILD_JOIN_REFUSE	= JoinReject,
	JoinInvalid			= 6, // 길드 가입 실패
	OutNtf				= 7, // 길드 탈퇴 알림
	GUILD_LEAVE			= OutNtf,
	KickOut				= 8, // 길드 추방
	MemberGradeUp		= 9, // 길드 등급 승급          
	GRADE_UP			= MemberGradeUp,
	MemberGradeDown		= 10, // 길드 등급 강등          
	GRADE_DOWN			= MemberGradeDown,
	NoticeRegister		= 11, // 길드 공지 등록         
	NoticeEdit			= 12, // 길드 공지 수정         
	GiftBoxSend			= 13, // 길드 선물 상자 전송    	 	
	RaidStart			= 14, // 길드 레이드 시작 알림  	
	RaidEnd				= 15, // 길드 레이드 종료 알림  	
	RaidJoin			= 16, // 길드 레이드 입장 알림  	
	RaidConquer			= 17, // 길드 레이드 점령 알림  	
	UnitReq				= 18, // 길드 병력 요청              	
	SUPPORT				= UnitReq,
	SUPPORT_UNIT		= UnitReq,
	GuildMarkChanged	= 19, // 길드 마크 변경               
	BattleShare			= 20, // 배틀 전투 결과 공유
	BATTLE_SHARE		= BattleShare,
	WorkerReq			= 21, // 일꾼 요청
	LvUp				= 22, // 길드 레벨업
	LV_UP				= LvUp,
	GuildWarReady		= 23, // 길드전 시작 알림
	GVG_START			= GuildWarReady,
	GuildWarProgress	= 24, // 길드전 진행 알림
	GuildWarWin			= 25, // 길드전 승리
	GuildWarLose		= 26, // 길드전 패배
	BattleFriendly		= 27, // 칭선전 상대 공유
	BATTLE_FRIENDLY_REQUEST	= BattleFriendly,
	FRIENDLY_BATTLE		= BattleFriendly,
	
	/// <summary>
	/// Values jump from 27 to 200; 201 to 211 follow, all within the byte range of 0 to 255.
	/// </summary>
	Deleted				= 200, // DB반영때문에 큰값 사용
	BATTLE_FRIENDLY_TRUE	= 201,
	BATTLE_FRIENDLY_FALSE	= 202,
	BATTLE_START_SHARE	= 203,
	GUILD_CREATE_5		= 204,
	GUILD_JOIN_INVITATION	= 205,
	GUILD_JOIN_INVITATION_RESULT	= 206,
	GUILD_JOIN_INVITATION_SEND	= 207,
	GVG_END				= 208,
	GVG_ENTER			= 209,
	GVG_EXIT			= 210,
	JOIN_RESULT			= 211,
}

public enum ChatType : byte {
	/// <summary>
	/// Normal 0 to Search 10; the values 0, 1, 2, 4, 5 and 6 each have a second name.
	/// </summary>
	Normal				= 0,
	PUBLIC				= Normal,
	Guild				= 1,
	GUILD				= Guild,
	System				= 2,
	SystemNotice		= System,
	Local				= 3,
	Notice				= 4,	// 전체 알림 - 'TID를 이용한 Text 필요'
	NOTICE_CHAT			= Notice,
	NoticeMsgBox		= 5,
	Alert				= NoticeMsgBox,
    NoticeMsgBoxQuit    = 6,
    NOTICE_SERVER       = NoticeMsgBoxQuit,
    Comman              = 7,
    GUILD_NOTICE_CHAT   = 8,
    MENU_CHAT           = 9,
    Search              = 10,
}

public enum ContentsOptionAncient
{
	/// <summary>
	/// 380 = Ancient (19) × 20, matching the key numbering of ContentsOptionType.
	/// </summary>
	CActivate						= 380,	// 비활성화(0), 활성화(1)
}

public enum ContentsOptionBattle2Kind
{ 
	/// <summary>
	/// Battle2 keys start at 100 = 5 × 20.
	/// </summary>
	PvPWinBattleStoneCnt			= 100,	// PVP 승리 배틀 보급품 획득 량
	PvPMaxClearCount				= 101,	// PVP 승리 가능 횟수 (0~2) 
	PvPReWardCoolTime				= 102,	// PvP 승리 시 연속 승리 방지 쿨타임 - 단위는 HOUR(1시간) 등  - Month, Day, Hour, Min, Sec
	PvPMinusShieldBuffSec			= 103,	// 감소 받을 버프 Sec(방어) : 0
}

public enum ContentsOptionBattleKind
{
	/// <summary>
	/// Battle keys 80 to 95 stay below the Battle2 base of 100.
	/// </summary>
	RivalSameLvCooltimeSec			= 80,	// 같은 레벨에게 Rival 공격시 제한시간 / 단위 초(s)
	RivalCooltimeGapSec				= 81,	// 상대 레벨에 따라 (s)
	AtkReadyTimeLimitSec			= 82,	// 전투준비 시간 제한
	DefReadyTimeLimitSec			= 83,	// 방어측 전투준비 시간 제한
	RunTimeLimitSec					= 84,	// 전투진행 시간 제한
	EndWaitTimeLimitSec				= 85,	// 전투종료 대기 시간 제한
	WeightExeptHall					= 86,	// 우선 순위 타운홀을 제외한 나머지 건물에 부여할 가중치
	DefeatLootRateFactor			= 87,	// 0.2 (20%) 팅기는 수치
	OccupationCollectMaxTimeHour	= 88,	// 최대 수집시간(Hour)
	OccupationCollectCoolTime		= 89,	// 클라이언트, 서버 조회 쿨타임(sec)
	PvPMedalRate					= 90,	// PvP 메달 보상비율
	PvPMedal						= 91,	// PvP 메달 보상 기본량
	StarFactorLow					= 92,	// 별개수 감소 Factor
	StarFactorHigh					= 93,	// 승리했는데 별 감소 Factor
	PvPPerfectRewardRandomTID		= 94,	// 배틀 PVP_PERFECT Frog over 조건 드랍템 RandomTID
	PvPSearchCoolTimeSec			= 95,	// PvP Perfect 검색 CoolTime(3600)초
}

public enum ContentsOptionCashForTimeKind
{
	/// <summary>
	/// CashForTime keys start at 220 = 11 × 20.
	/// </summary>
	TimeCriterion					= 220,
	TimeMinCalcFactor				= 221,
	TimeCalcFactor1					= 222,
	TimeCalcFactor2					= 223,
	TimeCalcFactor3					= 224,
	TimeCalcFactor4					= 225,
	TimeCalcFactor5					= 226,
}

public enum ContentsOptionCashKind
{
	/// <summary>
	/// Cash keys 200 to 216 = 10 × 20 onward.
	/// </summary>
	CriterionMin					= 200,
	CriterionMax					= 201,
	MidCalcFactor1					= 202,
	MidCalcFactor2					= 203,
	MidCalcFactor3					= 204,
	MaxCalcFactor1					= 205,
	MaxCalcFactor2					= 206,
	MaxCalcFactor3					= 207,
	GoldMinCash						= 208,
	WoodMinCash						= 209,
	StoneMinCash					= 210,
	RuneMinCash						= 211,
	GoldFactor						= 212,
	WoodFactor						= 213,
	StoneFactor						= 214,
	RuneFactor						= 215,
	HeroPieceToRuneFactor			= 216,
}

public enum ContentsOptionChattingKind
{
	/// <summary>
	/// Chatting keys start at 240 = 12 × 20.
	/// </summary>
	DefUserCnt						= 240,
}

public enum ContentsOptionCreatureKind
{
	/// <summary>
	/// Creature keys start at 40 = 2 × 20.
	/// </summary>
	Start							= 40,
}

/// <summary>
/// Event keys start at 140 = 7 × 20.
/// </summary>
public enum ContentsOptionEventdKind
{
	// 출석 이벤트 보상 메일 삭제 시간(초), 0일 경우 삭제X
	AttendanceEventMailDeleteTimeSec = 140,
}

public enum ContentsOptionGameKind
{
	/// <summary>
	/// Game keys start at 0 = 0 × 20.
	/// </summary>
	UserDeleteReadyTime				=	0,
	CalcStaticsTime					=	1,					// 누적 통계 계산하는 주기 (초)
}


public enum ContentsOptionGuildKind
{
	/// <summary>
	/// Guild keys 120 to 132, starting at 6 × 20.
	/// </summary>
	CreateCost						= 120,					// 길드 생성 비용
	NeedGuildTowerLvForJoin			= 121,					// 길찾기 가능 길드유닛 타워 Lv
	TowerUnitRequestCoolTimeSec		= 122,					// 길드 요청가능 매초(0건)
	MedalGift1_MailTid				= 123,					// 길드 메달 선물하기1
	MedalGift2_MailTid				= 124,					// 길드 메달 선물하기2
	MedalGift3_MailTid				= 125,					// 길드 메달 선물하기3
	MedalGift1_Cost					= 126,					// 길드 메달 선물하기 비용1
	MedalGift2_Cost					= 127,					// 길드 메달 선물하기 비용2
	MedalGift3_Cost					= 128,					// 길드 메달 선물하기 비용3
	MedalGiftCoolTimeSec			= 129,					// 길드 메달 선물하기 쿨타임
	WorkerRequestCoolTimeSec		= 130,					// 일꾼 요청 쿨타임
	DailyReducePointRate			= 131,					// 매일 줄어드는 포인트 비율(0.0 ~ 1.0)
	ChangeName_Cost					= 132,					// 길드 이름 변경 비용
}

public enum ContentsOptionGuildRaidKind
{
	/// <summary>
	/// GuildRaid keys start at 300 = 15 × 20.
	/// </summary>
	LimitMemberAttackCnt			= 300,					// 일일 제한 공격 횟수
	MVPRewardRate					= 301,					// MVP 보상 배율 ( 0.05f : 5%  )
	Activate						= 302,					// 길드 레이드 활성화 유무
}

public enum ContentsOptionGuildWarKind
{
	/// <summary>
	/// GuildWar keys 280 to 294, fifteen of the twenty slots before GuildRaid's 300.
	/// </summary>
	MinMember						= 280,	// 최소 길드원 수 15명
	ScaleMultiple					= 281,	// 길드전 인원 수는 리그별 인원수의 2배
	ApplyTime						= 282,	// 신청 시간
	ReadyTime						= 283,	// 전투 준비 시간
	BattleTime						= 284,	// 전투 시간
	ApplyNeedMedal					= 285,   // 길드전 신청에 필요한 길드 메달 
	MatchingCycle					= 286,
	RankingLimit					= 287,  // 길드전 결과 - 랭크 상한선 10 등 
	RankingLimitClearMin			= 288, // 길드하우스 Refresh 보상 받을 수 있는 Rank
	AttackCnt						= 289,  // 길드전 공격 - 1일 횟수
	UnitSupportCntLimit				= 290, // 일일 지원 가능 횟수
	BattleAddRewardRate				= 291, // 더블, 다운의 경우 획득하는 자원량의 전체 비율
	WinAddScore						= 292,	// 승리 할때 증가 점수
	LossAddScore					= 293,	// 패배 할때 증가 점수
	Activate						= 294,	//	길드전 활성화 유무
}

public enum ContentsOptionHeroKind
{
	/// <summary>
	/// Hero keys start at 160 = 8 × 20.
	/// </summary>
	InitializeSp					= 160,					// 초기 SP
	BuySp							= 161,					// SP 구입당 가격
	LevelUpAddSp					= 162,					// 레벨업당 SP증가
}

/// <summary>
/// HeroRequest keys 340 to 345, starting at 17 × 20.
/// </summary>
public enum ContentsOptionHeroRequestKind
{
	// 영웅원정대 
	AppearCoolTimeSec				= 340, //영웅 등장 쿨타임
	AppearRate						= 341, //영웅 등장 확률
	SuccessRateFactor				= 342,	// 성공률 계산식에 적용되는 Factor
	SuccessMinRate					= 343,	// 성공시 최소 확률
	GreatSuccessMinRate				= 344,	// 대성공시 최소 확률	
	Activate						= 345, //영웅 원정대 활성화 유무
}

public enum ContentsOptionPcKind
{
	/// <summary>
	/// Pc keys start at 20 = 1 × 20.
	/// </summary>
	Start							= 20,
}

public enum ContentsOptionPvPSearchPriceKind : int
{
    /// <summary>
    /// Ten price keys, 260 to 269; Price_n is key 259 + n.
    /// </summary>
    Price_1 = 260,
    Price_2 = 261,
    Price_3 = 262,
    Price_4 = 263,
    Price_5 = 264,
    Price_6 = 265,
    Price_7 = 266,
    Price_8 = 267,
    Price_9 = 268,
	Price_10 = 269,
}

public enum ContentsOptionRankKind
{
	/// <summary>
	/// Rank keys start at 180 = 9 × 20.
	/// </summary>
	Empty							= 180,					// 랭킹 데이터가 없는 98~100%구간의 기획데이터가 없는 임시보상
}

public enum ContentsOptionStructureKind
{
	/// <summary>
	/// Structure keys start at 60 = 3 × 20.
	/// </summary>
	DefaultStorageObjectTid			= 60,					// 기본 창고 오브젝트 TID
}

/// <summary>
/// Category ids 0 to 19. Each category's key enum starts at id × 20, e.g. Guild 6 → 120 and
/// GuildRaid 15 → 300, so a category holds up to twenty keys and a key's category is key / 20, e.g.
/// 285 / 20 = 14, GuildWar.
/// </summary>
public enum ContentsOptionType
{
	Game							= 0,				// 게임 글로벌
	Pc								= 1,					// PC
	Creature						= 2,				// 크리처
	Structure						= 3,				// 건축물
	Battle							= 4,				// 배틀
	Battle2							= 5,				// 배틀 2
	Guild							= 6,					// 길드
	Event							= 7,					// 이벤트
	Hero							= 8,					// 영웅
	Rank							= 9,					// 랭크
	Cash							= 10,					// 캐시 횟수 -> 캐시 계산 ( 추후에 ) 캐쉬 받을 수 있는 기준
	CashForTime						= 11,					// 일회*캐시 횟수 -> 캐시 계산 ( 추후에 ) 캐쉬 받을 수 있는 기준
	Chatting						= 12,					// 채팅
	PvPSearchPrice					= 13,                   // 검색가격
	GuildWar						= 14,					// 길드전 옵션
	GuildRaid						= 15,					// 길드 레이드 옵션
	WorkerObj						= 16,					// 일꾼 오브젝트 옵션
	HeroRequest						= 17,					// 영웅원정대 옵션
	Season							= 18,					// 시즌 옵션
	Ancient							= 19,					// 고대유적 옵션

	/// <summary>
	/// Max and KindMax are 20, one past Ancient; Cnt = 400 = 20 categories × 20 keys each.
	/// </summary>
	Max,
	KindMax = Max,
	
	Cnt = 400,
	/// <summary>
	/// Holds 122, a key rather than a category id; 122 / 20 = 6, Guild. The cast is required
	/// because C# does not convert between enum types implicitly.
	/// </summary>
	GuildStroageCoolTime = (int)ContentsOptionGuildKind.TowerUnitRequestCoolTimeSec,
}

public enum ContentsOptionWorkerObj
{
	/// <summary>
	/// WorkerObj keys start at 320 = 16 × 20.
	/// </summary>
	DefaultWorkerTid_Human			= 320,
	DefaultWorkerTid_Elf			= 321,
	DefaultWorkerTid_Undead			= 322,
}

/// <summary>
/// Uint-backed switch ids 0 to 33, many with extra names; Max follows Ancient = 33, so Max = 34.
/// </summary>
public enum ContentsSwitchType : uint {
	AccountAll					= 0,
	AchieveAll					= 1,
	Achieve						= AchieveAll,
	AchieveDailyAll				= 2,
	Quest						= AchieveDailyAll,

	BattleOccupation			= 3,
	Occupation					= BattleOccupation,
	BattlePvP					= 4,
	Versus						= BattlePvP,
	BattleRival					= 5,
	BattleDefence				= 6,
	BattleGuildWar				= 7,
	BattleRelay					= 8,
	BattleSingleRaid			= 9,
	BattleStair					= 10,
	BattleGuildRaid				= 11,

	CashShopAll					= 12,
	Cash						= CashShopAll,
	ChattingAll					= 13,

	GatherAll					= 14,
	GuildCreate					= 15,
	GuildDelete					= 16,
	GuildModify					= 17,
	GuildInfoModify				= GuildModify,
	GuildJoin					= 18,
	GuildOut					= 19,
	GuildMemberGrade			= 20,
	GuildMedalGift				= 21,
	GuildBuff					= 22,
	GuildStructureUnit			= 23,
	GuildRaidAll				= 24,
	GuildLaid					= GuildRaidAll,
	GuildRaid					= GuildRaidAll,
	GuildWarAll					= 25,
	HeroAll						= 26,
	MailAll						= 27,
	Mail						= MailAll,
	ShopAll						= 28,
	RuneStore					= ShopAll,
	Shop						= ShopAll,
	StructureAll				= 29,
	GuildUpdateName				= 30,
	HeroRequest					= 31,
	Request						= HeroRequest,
	RequestStart				= HeroRequest,
	GuildBattleFriendly			= 32,
	Friendly					= GuildBattleFriendly,
	FriendlyBattle				= GuildBattleFriendly,
	FriendlyBattleRequest		= GuildBattleFriendly,
	
	// 고대유적
	BattleAncient				= 33,
	Ancient						= BattleAncient,
	
	Max,
}

/// <summary>
/// Values 0 to 2, so Max = 3.
/// </summary>
public enum CouponType : byte {
	JaldaVex				= 0,
	Cyletix					= 1,
	Kakao					= 2,
	Max,
}

public enum CreatureKind : byte {
	/// <summary>
	/// Builder 0, Normal 1, Hero 2, Monster 3, Npc 4, Boss 5, UniqueMonster 6, BattleAlarm 7, Max
	/// 8; each implicit member continues from the alias before it.
	/// </summary>
	Builder					= 0,
	WORKER					= Builder,
	Worker					= Builder,
	Normal,
	Attacker = Normal,
	SOLDIER = Normal,
	Unit = Normal,
	Hero,
	Monster,				// 몬스터 : 쓰러트리면 자원을 뿌리는 크리처
	Npc,					// 일꾼 오브젝트-> (길드, Top...) : 전투 시 / 크리처 클릭 시 일꾼을 뿌리는 오브젝트
	NpcCreature = Npc,
	Boss,
	BOSS = Boss,
	UniqueMonster,
	Unique = UniqueMonster,
	BattleAlarm,		//	배틀 알람용 크리쳐 ( 배틀이 가지고 있다. )
	Max,
	/// <summary>
	/// FieldMonster = 9 sits above Max = 8.
	/// </summary>
	FieldMonster			= 9,
}

/// <summary>
/// No access modifier, so this enum is internal to its assembly, unlike the public ones around it.
/// </summary>
enum FriendType : byte {
	Game				= 0,
	Facebook			= 1,
	Kakao				= 2, 
	Max,
}

public enum GameEventType : byte {
	/// <summary>
	/// TimeCashFree is 1 and FreeTime aliases it, so Max = 2.
	/// </summary>
	None = 0,
	TimeCashFree,								// 일정시간 무료
	FreeTime = TimeCashFree,
	Max,
};


/// <summary>
/// Account 0, Pc 1, Max 2.
/// </summary>
public enum GiftCashKind : byte {
	Account = 0,
	Pc,
	Max,
}

public enum GiftFromType : byte {
	Pc				= 0,
	Event			= 1, // Off
	Achieve			= 2, // Achieve
	Mail			= 3, // Mail
	GMTool			= 4, // GMTool 통한 선물
	AttendanceEvent	= 5, // 출석체크 이벤트
	/// <summary>
	/// Max is set to 100, so the values 6 to 99 have no name.
	/// </summary>
	Max				= 100,
}
