/*
 * Collects compile-time constants shared across the library: string and buffer lengths,
 * per-feature capacity limits, default and reset values, and the client version. Other types size
 * their fixed arrays from these; for example BattleReplay allocates g_uBattleEventMax events, and
 * ServerInfoConfig takes its name and IP field sizes from g_uNameBuffer and g_uIPv4Length. Many
 * buffer sizes are defined from a matching maximum length, so changing a maximum also changes its
 * buffer. Because these are const, their values are compiled into the code that uses them, and
 * that code must be rebuilt to see a change.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

public class Global {
    /// <summary>
    /// 16 bytes fits the longest dotted IPv4 text, 15 characters, with one to spare;
    /// ServerInfoConfig uses it as g_IPSize.
    /// </summary>
    public const Byte	g_uIPv4Length = 16;

    public const Byte	g_uNetworkDelayCorrectTimeSec = 10;

    /// <summary>
    /// Note this invalid level is 0 while g_uDefaultPcLv and g_uHeroDefLv are 1.
    /// </summary>
    public const Byte	g_uObjectInvalidLv = 0;

    /// <summary>
    /// Float, so dividing seconds by it gives fractional hours, e.g. 5400 / 3600 = 1.5.
    /// </summary>
    public const Single	g_fSecondPerHour = 3600.0f;

    // [주의] 프로젝트 별로 달라짐
    public const UInt32 g_uClientVersionSeason	= 0;		// ver.XXX.a.b

    public const UInt32 g_uClientVersionMajor	= 3;		// ver.X.xxx.b
    public const UInt32 g_uClientVersionMinor	= 11;		// ver.X.x.bb

    // 데이터 Key
    public const UInt32	g_uInvalidTID			= 0;

    public const Int16  g_uReportReason         = 500;

    // 아이디
    public const Byte	g_uIDMax				= 99;
    /// <summary>
    /// 99 + 1 = 100; the other Buffer constants defined as Max or Length plus one follow the same
    /// pattern, e.g. g_uChatMsgBuffer = 101.
    /// </summary>
    public const Byte	g_uIDBuffer				= g_uIDMax + 1;

    // 언어
    public const Byte	g_uLanguageLngMax		= 31;
    public const Byte	g_uLanguageBuffer		= g_uLanguageLngMax + 1;

    // Monitor 암호
    public const Byte	g_uMonitorPwMax			= 19;
    public const Byte	g_uMonitorPwBuffer		= g_uMonitorPwMax + 1;

    // 계정인증 관련
    public const Byte   g_uAuthMax				= 100;
    public const Byte   g_uAccountErrMax        = 100;
    public const Byte   g_uBlockReasonMax       = 100;

    // 아이디 분류 링크만들기용
    public const string g_szPrefixID			= "RS";

    // 기기정보
    public const Int32	g_uClientSystemInfoLength = 128;

    // SNS 관련
    public const Byte	g_uSNSIDMax				= 99;
    public const Byte	g_uSNSIDBuffer			= g_uSNSIDMax + 1;

    // Firebase
    public const Byte	g_uTokenMax				= 254;
    /// <summary>
    /// 254 + 1 = 255, the largest Byte value, so raising g_uTokenMax would overflow this Byte
    /// constant and fail to compile.
    /// </summary>
    public const Byte	g_uTokenBuffer			= g_uTokenMax + 1;

    // 아이콘
    public const Byte	g_uIconSizeX			= 32;
    public const Byte	g_uIconSizeY			= 32;

    //유저 관련
    public const Int64	g_sPcNoDef				= -1;
    public const Byte	g_uPcSlotMax			= 3;
    public const Byte	g_uHeroCntMax			= 20;
    public const Byte	g_uWorkerCntMax			= 5;
    public const Byte	g_uNameLengthMin				= 2;
    /// <summary>
    /// The 12 here also feeds g_uNameBuffer below.
    /// </summary>
    public const Byte	g_uNameLengthMax				= 12;
    /// <summary>
    /// 12 + 1 + 4 = 17; ServerInfoConfig.g_NameSize takes this, and g_ServerInfoSize then works out
    /// to 4*3 + 17*2 + 16 + 2*2 = 66 bytes.
    /// </summary>
    public const Byte	g_uNameBuffer					= g_uNameLengthMax + 1 + 4; //버퍼 + 인코딩_이스케이프 시퀀스
    public const Byte	g_uGemMax						= 5;

    public const Byte	g_uUpgradeObjectCntMax			= 30;
    public const Byte	g_uDefaultUnitUpgradeLv			= 1;
    public const Byte	g_uDefaultPcLv					= 1;
    public const Byte	g_uPcLvMax						= 99;

    public const Int32	g_sDefaultTrophy				= 400;
    public const Byte	g_uRaceSkillLvMax				= 30;

    /* 버프 */
    public const UInt32	g_uPcBuffDefaultTidForGMToolEvent	= 10000001;
    public const byte g_uPcBuffCntMaxFromDB = 30;
    // 하루 버프 사용 제한(처음 갱신 시 30개까지인 상황에서 증가하는 형태 증)
    public const byte g_uPcBuffCntMaxFromGMTool = 20;
    /// <summary>
    /// 30 + 20 = 50, while g_uBattlePcBuffCntMax further down takes only the DB part, 30.
    /// </summary>
    public const byte g_uPcBuffCntMax = g_uPcBuffCntMaxFromDB + g_uPcBuffCntMaxFromGMTool;
    // (버프 20개 + 다이아로 획득하는 버프 30개) = 50

    //구조물 관련
    public const byte g_uSectorXMax = 64;                    // 섹터 X축
    public const byte g_uSectorZMax = 64;                    // 섹터 Z축

    /// <summary>
    /// The reset value BattleObject.Clear writes into _StructureID, 65535.
    /// </summary>
    public const ushort g_uStructureNoDef = ushort.MaxValue;
    /// <summary>
    /// Declared short, unlike most counts here; Battle.cs sizes its 512-slot structure arrays with
    /// it and loops with a UInt16 index, and 512 fits both types.
    /// </summary>
    public const short g_uStructureCntMax = 512;
    public const byte g_uStorageCntMax = 1;

    public const byte g_uJobCntMax = 1;

    public const byte g_uStructureLayoutMax = 3;

    public const byte g_uSpawnSlotMax = 20;
    public const byte g_uSpawnSlotCaseMax = 10;
    public const byte g_uGatherRewardCntMax = 5;

    public const Single g_fCancelRefund = 0.5f;

    /// <summary>
    /// UInt32 rather than Byte; sizes the 8-slot guild tower unit arrays in BattleReadyInfo and
    /// BattleReplay.
    /// </summary>
    public const UInt32 g_uGuildTowerUnitMax = 8;

    /// <summary>
    /// byte.MaxValue, 255, the highest level a Byte field can hold.
    /// </summary>
    public const byte g_uStructureLvMax = byte.MaxValue;

    public const byte g_uWorkerNoDef = 0;
    public const byte g_uShopSlotNameMax = 64;
    public const byte g_uShopSlotMax = 4;

    // 전투
    public const ushort g_uBattleEventMax = 512;
    public const byte g_uBattleReplayMax = 30;
    /// <summary>
    /// 32 * 1024 = 32768.
    /// </summary>
    public const Int32 g_uBattleReplayDBColumnSize = 32768;
    public const byte g_uBattleHistoryMax = 10;
    public const Single g_fBattleDestroyPercentFactor = 0.6f;
    public const Byte g_uBattleDefenceWaveShipCntMax = 8;
    public const Byte g_uBattleTargetListCntMax = 7;
    public const Byte g_uBattleRivalTargetCntMax = 10;
    /// <summary>
    /// Sizes BattleResultInfo._Object; that type's _ObjectCnt is a Byte, so its count is capped at
    /// 255 either way.
    /// </summary>
    public const Byte g_uBattleObjectCntMax = 100;
    public const Byte g_uBattleSmallBuffCntMax = 2;
    public const Byte g_uBattlePcRankingCntMax = 50;
    public const UInt16 g_uBattleOccupationCntMax = 150;
    public const float g_fBattleOccupationRateMax = 0.5f;
    public const byte g_uBattleWaveMax = 100;

    public const byte g_uBattleIntrusionEventCntMax = 15;

    public const byte g_uBattleIntrusionEventSlotCntMax = 10;
    public const ushort g_uBattleDamageObjectCntMax = 532;
    public const byte g_uBattleSingleRaidSlotCntMax = 10;
    public const UInt16 g_uBattleHashCodeLength = 256; // SHA256 해시코드만큼 고정
    public const UInt32 g_uBattleRewardRateMax = 100;
    public const byte g_uBattleRelayStageCntMax = 3;
    /// <summary>
    /// Equals g_uPcBuffCntMaxFromDB (30), not the full 50; BattleBuff and BattleTagetBuff size
    /// their arrays with it.
    /// </summary>
    public const byte g_uBattlePcBuffCntMax = g_uPcBuffCntMaxFromDB;

    public const int g_uMailContextLength				= 100;
    public const int g_uMailContextBuffer				= g_uMailContextLength + 1;
    public const int g_uMailListMax						= 40;
    public const int g_uMailNormalNoMax					= 10000000; //No는 100만개로 제한하며, 메일타입을 위해 1000만이상의 값으로 한다.
    public const int g_uNoticeTitleLength					= 31;
    public const int g_uNoticeTitleBuffer				= g_uNoticeTitleLength + 1;
    public const int g_uNoticeContextLength				= 255;
    public const int g_uNoticeContextBuffer				= g_uNoticeContextLength + 1;
    public const int g_uNoticeListMax					= 10;
    public const int g_uFriendMax						= 100;

    //길드
    public const Byte g_uGuildMemberMax = 50;
    public const byte g_uGuildJoinQueueMax = 50;

    public const Byte g_uGuildNmMin						= 1;
    /// <summary>
    /// g_uGuildNmBuffer below is a fixed 20, not derived from this value, so raising the maximum
    /// does not grow that buffer.
    /// </summary>
    public const Byte g_uGuildNmMax						= 12;
    public const Byte g_uGuildNmBuffer					= 20; //버퍼 + 인코딩_이스케이프 시퀀스 + Out방지
    public const Byte g_uGuildSearchCntMax			= 30;
    public const int g_uGuildIntroLength				= 99;
    public const int g_uGuildIntroBuffer				= g_uGuildIntroLength + 1;
    public const Byte g_uGuildHistoryMsgLength			= 50;
    public const byte g_uGuildHistoryCntMax = 100;
    public const UInt32 g_uGuildDestoryTick = 10000;
    public const byte g_uGuildEmblemSigilColorCntMax = 10;
    public const byte g_uGuildEmblemSigilCntMax = 12;
    public const byte g_uGuildEmblemBGCntMax = 14;
    public const byte g_uGuildEmblemBorderCntMax = 17;
    public const byte g_uGuildRankingCntMax = 100;
    public const byte g_uGuildElderCntMax = 3;
    /// <summary>
    /// 7 * 24 * 60 * 60 = 604,800 seconds, one week.
    /// </summary>
    public const uint g_uGuildGradeAdjustLogoutSec = 7 * 24 * 60 * 60;
    public const byte g_uGuildChatCntMax = 200;
    public const byte g_uGuildDonateReqMsgLength = 29;
    public const byte g_uGuildDonateReqMsgBuffer			= g_uGuildDonateReqMsgLength + 1;
    public const Byte g_uGuildNoticeLng					= 199;
    public const Byte g_uGuildNoticeBuffer				= g_uGuildNoticeLng + 1;
    public const byte g_uUnitDonateEndPcCntMax = 15;
    public const Byte g_uDonateUnitMsgLng					= 34;
    public const Byte g_uDonateUnitMsgBuffer				= g_uDonateUnitMsgLng + 1;
    public const byte g_uDonateUnitCntMax = 5;
    public const byte g_uGuildBattleShareListCntMax = 20;
    /// <summary>
    /// 999,999,999 fits in Int32, whose maximum is 2,147,483,647.
    /// </summary>
    public const Int32 g_sGuildMedalMax					= 999999999;
    public const Int32 g_sGuildPointMax					= 999999999;
    public const byte g_uGuildLvMax						= 99;

    public const byte g_uGuildBattleFriendlyHistoryCntMax = 10; 

    public const byte g_uGuildWarHistoryCntMax = 30;
    public const byte g_uGuildWarBattleHistoryCntMax = 200;
    public const byte g_uGuildWarAtkCntMax = 2;
    public const UInt64 g_uGuildWarDefWarKey			= 0;

    public const byte g_uGuildRaidBaseCntMax			= 6;
    public const byte g_uGuildRaidMemoMsgLength			= 100;
    public const byte g_uGuildRaidHistoryCntMax			= 30;
    public const byte g_uGuildRaidMemberLimitAttackCntMax = 3;
    public const byte g_uGuildRaidBattleHistoryCntMax	= 150;
    public const byte g_uGuildRaidDBSelectCntMax		= 30;

    // 업적
    public const byte g_uAchieveInfoMax = 30;
    public const byte g_uAchieveStepMax = 3;
    // 일일퀘스트
    public const byte g_uDailyQuestCntMax = 20;
    // 이벤트
    public const byte g_uEventCntMax = 10;

    //운영툴 공지 관련
    public const int g_uNoticeMsgMax					= 63;
    public const int g_uNoticeMsgBuffer					= g_uNoticeMsgMax + 1;

    public const Int32 g_uErrorMsgMax                   = 1024;

    public const Int32 g_uServiceNameMax                = 31;
    public const Int32 g_uServiceNameBuffer             = g_uServiceNameMax + 1;
    public const Int32 g_uFileNameMax                   = 32;
    public const Int32 g_uServiceFileInfoSize           = 200;
    /// <summary>
    /// 10 * 1024 = 10,240.
    /// </summary>
    public const Int32 g_uFileSendMax                   = 10 * 1024;

    //hero 관련
    public const Byte g_uHeroSkillCnt					= 4;
    public const Byte g_uHeroSkillLvMax					= 30;
    public const Byte g_uHeroBuySpMax					= 30;

    public const Byte g_uHeroDefLv						= 1;
    public const Byte g_uHeroSkillDefLv					= 1;

    /// <summary>
    /// Sizes BattleTarget._DefenceHero to three slots.
    /// </summary>
    public const Byte g_uHeroDefenceCntMax				= 3;

    public const Byte g_uGBStructureBuffCntMax = 20;
    public const UInt32 g_uGBStructureBuffInvalidTID	= 0;
    public const UInt32 g_uGBStructureBuffDefLv			= 1;

    //캐시상점 관련
    public const Byte g_uCashShopNameLng					= 50;
    public const Byte g_uCashShopDescLng				= 50;
    public const Byte g_uCashItemIDLng					= 50;
    public const Byte g_uCashPackageMax					= 40;
    public const Byte g_uCashShopItemCntMax				= 30;
    public const Int32 g_uCashShopIDLength				= 32;
    public const Int32 g_uCashShopReceiptLength			= 256;
    public const Byte g_uIconLng							= 50;
    public const Byte g_uCategoryCntMax					= 10;

    public const Byte g_uCashShopCategoryNameLng			= 50;

    //채팅 관련
    public const Byte g_uChatMsgLng					    = 100;
    public const Byte g_uChatMsgBuffer					= g_uChatMsgLng + 1;
    public const Byte g_uBattleShareChatMsgLng			= 70;
    /// <summary>
    /// 70 + 1 = 71.
    /// </summary>
    public const Byte g_uBattleShareChatMsgBuffer		= g_uBattleShareChatMsgLng + 1;
    // 공유 프리픽스 여유 두어야 함
    public const string g_szPrefixBattleShare			= "|";
    public const UInt16 g_uChannelPcCntMax			    = 1000;
    public const UInt16 g_uChannelCntMax			    = 1000;

    //튜토리얼
    public const Byte g_uTutorialCntMax					= 200;//신입사원 랭킹빼고(207개중 2022년 8월15일 기준 193) 넉넉하게 200
    public const Byte g_uTutorialTIDNone				= 0;

    //랭킹
    public const Byte g_uRankingRcCntMax				= 100;
    public const Byte g_uRankingRcCntMaxPerPage			= 100;
    public const Byte g_uRankingGuildCntMax				= 100;
    public const Byte g_uRankingGuildCntMaxPerPage		= 100;

    // 리그
    public const UInt32 g_uUnattachedLeagueNo			= 0;
    public const Byte g_uLeagueMemberCntMax				= 100;
    public const Byte g_uRankCntMax						= 20;

    //아이템
    public const Byte g_uWorkerDonatePcCntMax = 15;
    public const Byte g_uCanWorkerDonateCntMax = 10;
    public const Single g_uUniqueCreatureFinderMultiply	= 3;
    public const Byte g_uCouponCodeLng					= 39;
    /// <summary>
    /// 39 + 1 = 40.
    /// </summary>
    public const Byte g_uCouponCodeBuffer				= g_uCouponCodeLng + 1;

    //영구동결
    public const Byte g_uHeroRequestCntMax				= 30;
    public const Byte g_uHeroRequestNormalRewardCnt		= 2;	// 준 다음 재랜덤되는 예약요청 보상 개수

    // GM Tool 관련
    public const Byte g_uGMToolUserNmLength				= 80;

    public const ushort g_uGMToolReadyCommandSelectCntMax = 100;

    // 메일
    public const Byte g_uGMToolMailName					= 50;
    public const Byte g_uGMToolArrIndividualMailLength	= 128;
    public const Byte g_uGMToolMailMsgLength			= 100;
    public const ushort g_uGMToolMailSelectCntMax		= 1000;
    public const string g_szGMToolMailSendAll           = "Bluecove";
    public const Byte g_uGMToolIndividualMailCntMaxPerGroup= 10;

    // 버프
    public const UInt32 g_uGMToolPcBuffStartTid			= 10000001;

    // 이벤트
    public const Byte g_uGMToolEventCntMax				= 100;		// 한 화면에 넉넉하게 25개씩 나오게 했음
    public const Byte g_uGMToolNoticeMsgLength			= 250;
    public const ushort g_uGMToolNoticeSelectCntMax		= 100;
    public const Byte g_uGMToolEventNameLength			= 100;
    public const Byte g_uGMToolAttendanceEventRewardCntMax = 7;
    /// <summary>
    /// Like most limits here it is a Byte, so no count of this kind can exceed 255.
    /// </summary>
    public const Byte g_uGMToolMaintenanceTimeRestoreCntMax = 10;
}
