/*
 * Holds the game's shared tuning values in one static class: screen ratios, camera and battle
 * numbers, UI timings, table IDs, prefab, tag and effect names, colors and precomputed Animator
 * hashes. Most members are const, so their values are compiled into each caller. The static
 * readonly arrays and vectors are built once, before the class is first used. Several arrays are
 * indexed by GlobalType enums and must keep that enum's order and length. A few small methods turn
 * an enum or a skill number into an Animator hash by indexing those arrays.
 */
using UnityEngine;

// 라이브 자원 정보들은 전부 이곳에~.~
public class	GlobalValue
{
	/// ProjectID
	public static readonly string	s_ProjectID				= "JaldaVex";
	/// 종족 이름.
	public static readonly	string[]	s_RaceName			= new string[(byte)GlobalType.RaceType.Max] { "중립", "휴먼", "엘프", "언데드" };

	/// <summary>
	/// Each ratio is width over height written as a float: 4/3 = 1.3333334, 3/2 = 1.5, 16/10 = 1.6
	/// and 16/9 = 1.7777778. They are const, so the s_Screen_*_Ratio aliases near the end of the
	/// class carry these exact values.
	/// </summary>
	public const float	s_ScreenRatio_4x3					= 1.3333334f;
	public const float	s_ScreenRatio_3x2					= 1.5f;
	public const float	s_ScreenRatio_16x10					= 1.6f;
	public const float	s_ScreenRatio_16x9					= 1.7777778f;

	/// <summary>
	/// The base resolution of 1280x720 is itself 16:9. Unlike the const heights below, these two
	/// are plain static fields, so they can be reassigned at run time and every reader then sees
	/// the new value.
	/// </summary>
	public static uint	s_BaseScreenWidth					= 1280u;
	public static uint	s_BaseScreenHeight					= 720u;
	/// <summary>
	/// Each height is the base width divided by the ratio: 1280 / (4/3) = 960 and 1280 / 1.6 = 800.
	/// For 3:2, 1280 / 1.5 = 853.33, which is kept as the whole number 853.
	/// </summary>
	public const uint	s_ScreenHeight_4x3					= 960u;
	public const uint	s_ScreenHeight_3x2					= 853u;
	public const uint	s_ScreenHeight_16x10				= 800u;

	/// <summary>
	/// Each delta is the inverse of its ratio, height over width: 3/4 = 0.75, 2/3 = 0.6666667,
	/// 10/16 = 0.625 and 9/16 = 0.5625. Multiplying the base width by one gives that layout's
	/// height, e.g. 1280 × 0.5625 = 720. These are mutable statics, not const.
	/// </summary>
	public static float	s_Screen_4x3_RateDelta				= 0.75f;
	public static float	s_Screen_3x2_RateDelta				= 0.6666667f;
	public static float	s_Screen_16x10_RateDelta			= 0.625f;
	public static float	s_Screen_16x9_RateDelta				= 0.5625f;

	public const int 	s_TestMapCount						= 6;

	public const float	s_CameraZoomDelta					= 0.1f;
	/// <summary>
	/// Declared float but written as the integer literal 1000, which C# converts to 1000f at
	/// compile time.
	/// </summary>
	public const float	s_CameraMoveTimeDelta				= 1000;
	public const float	s_CameraPosLimitOffset				= 40f;
	/// <summary>
	/// Vector3 cannot be a C# const, so camera vectors are static readonly and are set once when
	/// the class initializes.
	/// </summary>
	public static readonly Vector3 s_MoveCameraDelta		= new Vector3(5f, 0f, -5f);
	public static readonly float s_TutorialCameraFOV		= 10f;
	public static readonly float s_TutorialCameraMoveTime 	= 0.5f;

	public const float	s_MaxSaturation						= 0.85f;
	public const float	s_MaxContrastInsencity				= 0.3f;
	public const float	s_MaxVignetting						= 0.2f;
	public const float	s_MaxBlurredCorners					= 0.35f;

	public const int	s_CreateNameMinLength				= 4;
	public const int	s_CreateNameMaxLength				= 16;

	public const int	s_SendSelectPcTimeInterval			= 5;

	/// <summary>
	/// Multiplying a count of seconds by this converts it to hours, e.g. 5400 × (1/3600) = 1.5.
	/// Being a float, the result carries single-precision rounding.
	/// </summary>
	public const float	s_SecHourRatio						= 1f / 3600f;
	public const float	s_OccupationRefreshRate				= 10f;				// 10 sec

	/// <summary>
	/// The start hour is later than the end hour, so the window from 21 to 8 spans midnight. A
	/// plain start ≤ hour &lt; end test would match no hour.
	/// </summary>
	public const int	s_NightPushStartHour				= 21;				// 밤 PUSH 시작시각
	public const int	s_NightPushEndHour					= 8;				// 밤 PUSH 종료시각

	/// <summary>
	/// The array size is the constant RaceType.Max, and C# requires the initializer count to equal
	/// it, so each of these arrays holds exactly four entries. Their order follows s_RaceName and
	/// s_Prefix_Race: neutral, human, elf, undead. In the rows below, the neutral slot is 0, and
	/// the elf and undead IDs are the human ID plus 100000 and plus 200000, e.g. 10000, 110000,
	/// 210000. This dropship row instead repeats 10300 for neutral and has 0 for undead.
	/// </summary>
	public static readonly uint[] s_DropshipTID				= new uint[(byte)GlobalType.RaceType.Max] { 10300, 10300,  110300  , 0};
	public static readonly uint[] s_WorkerTID				= new uint[(byte)GlobalType.RaceType.Max] {     0, 10000,  110000  , 210000};
	public static readonly uint[] s_S_WorkerTID				= new uint[(byte)GlobalType.RaceType.Max] {     0, 11000,  111000  , 211000};
	public static readonly uint[] s_OccupationRewardTID		= new uint[(byte)GlobalType.RaceType.Max] {     0, 95000,  195000  , 295000};
	public static readonly uint[] s_VersusRankRewardTID		= new uint[(byte)GlobalType.RaceType.Max] {     0, 95100,  195100  , 295100};
	public static readonly uint[] s_GuildWarRewardTID		= new uint[(byte)GlobalType.RaceType.Max] {     0, 95200,  195200  , 295200};
	public static readonly uint[] s_GuildRaidRewardTID		= new uint[(byte)GlobalType.RaceType.Max] {     0, 95300,  195300  , 295300};
	public static readonly uint[] s_DefenceScoutTID			= new uint[(byte)GlobalType.RaceType.Max] {     0, 40000,  140000  , 240000};

	/// <summary>
	/// -1 marks an empty grid cell. It equals s_InvalidIndex further down, and no zero-based index
	/// can take that value.
	/// </summary>
	public const int	s_EmptyGrid							= -1;
	public const int	s_DropAreaGridZ						= 10;

	public const float	s_ShadowPosY						= 0.05f;
	/// <summary>
	/// 150 out of the byte maximum of 255, so the shadow's highest alpha is about 0.588 on the 0 to
	/// 1 scale that Unity colors use.
	/// </summary>
	public const float	s_ShadowMaxAlpha					= 150 / (float)0xff;

	public const byte	s_SmallCreatureWidth				= 1;
	public const byte	s_LargeCreatureWidth				= 2;
	public const float	s_LargeCreatureRangeDelta			= 2f;
	public const float	s_FlyCreatureOffest					= 4f;

	public const float	s_CreatureCampRotateY				= 90f;
	public const float	s_CreatureBossRotateY				= 180f;
	public const float	s_NavAngularSpeed					= 500f;
	public const float	s_NavAcceleration					= 500f;

	public const float	s_WorkerGatheringRadius				= 3f;

	/// <summary>
	/// One-letter race prefixes in RaceType order. The effect-name arrays further down mark elf and
	/// undead with the same letters, as FX_E_ and FX_U_.
	/// </summary>
	public static readonly	string[]	s_Prefix_Race		= new string[(byte)GlobalType.RaceType.Max] { "N",	"H",	"E",	"U" };
	/// For UI
	public const int	s_MAX_RESPAWN_COUNT					= 1;
	public const int	s_MAX_REWARD_COUNT					= 4;
	public const int	s_MAX_TROOPS_COUNT					= 8;

	public const float 	s_HeroSummonCheckTime				= 0.5f;
	public const float	s_SummonMinRange					= 2f;
	public const float	s_TargetPosHeightDelta				= 0.3f;
	public const int	s_CirclePointMaxLine				= 5;
	public const int	s_CirclePointDegreeDelta			= 5;
	public const int	s_LimitCirclePointDegree			= 18;
	public const float	s_SmallDegreeMaxRangeLimit			= 6f;
	public const float	s_ColliderHeightMin					= 1f;
	public const float	s_ColliderHeightMax					= 10f;

	public static readonly float	s_UI_Creature_4x3_PosX	= -150f;
	public static readonly float	s_UI_Creature_4x3_PosY	= 200f;
	public static readonly Vector3 s_UI_Creature_Pos		= new Vector3(0.5f, 0f, 0f);
	public static readonly Vector3 s_UI_Creature_Rot		= new Vector3(0f, 150f, 0f);
	public static readonly float 	s_UI_Structure_4x3_PosX	= -800f;
	public static readonly Vector3 s_UI_Structure_Rot		= new Vector3(-27f, 32f, -30f);

	// 점령 왕권 전설대전 순위에 따른 포인트
	public static readonly int[] s_LadderPoints				= new int[ (byte)GlobalType.Ladder.Max ] {   0, 600, 800, 1000, 1200, 1400, 1600, 1800, 2000, 2200, 2400, 2600, 2800, 3000 };
	/// 마을회관 TID

	public static readonly uint[] s_HallObjectTableTIDs		= new uint[ (byte)GlobalType.RaceType.Max ]	{ 0u, 60000u, 160000u, 260000u };
	/// <summary>
	/// Hall TIDs and icon names follow RaceType order. The neutral slot holds 0 and an empty
	/// string. The elf and undead TIDs again add 100000 and 200000 to the human 60000.
	/// </summary>
	public static readonly string[] s_HallIconNames			= new string[ (byte)GlobalType.RaceType.Max ] { string.Empty, "TownHall", "E_Townhall", "U_TownHall" };
	/// For Table
	public const float	s_Attack_Speed_Sec					= 120f;
	/// <summary>
	/// Range limits for table values: 2 at the low end and 9999 at the high end. The same 9999 is
	/// aliased as RADIUS_INFINITY and also appears as s_Max_BuffTime and s_MaxBattleValue.
	/// </summary>
	public const float	s_Min_Range							= 2f;
	public const float	s_Max_Range							= 9999f;
	public const float	s_Max_BuffTime						= 9999f;
	public const float	s_RangeCreature_CheckRange			= 3f;
	public const float	s_RangeStructure_CheckRange			= 5f;

	/// <summary>
	/// Attack animation speed has only a floor of 1, while move animation speed is bounded to the
	/// span from 0.2 to 3.
	/// </summary>
	public const float	s_AttackAniSpeed_Min				= 1f;
	public const float	s_MoveAniSpeed_Min					= 0.2f;
	public const float	s_MoveAniSpeed_Max					= 3f;
	public const int	s_Speed_Low							= 300;
	public const int	s_Speed_Fast						= 450;
	public const int	s_Range_Short						= 300;
	public const int	s_Range_Long						= 800;

	public const float	s_BulletDamageReduceRate			= -0.1f;
	public const float	s_DarkTowerBulletDamageAddTime		= 2f;

	/// <summary>
	/// Soul absorb bullets go up to level 3, with 5 and 10 as the level 2 and level 3 thresholds.
	/// SKILL_SOUL_ABSORB_MAX and SKILL_SOUL_ABSORB_EFFECT_MAX_COUNT at the end alias 10 and 3.
	/// </summary>
	public const int	s_SoulAbsorbBulletMaxLevel			= 3;
	public const int	s_SoulAbsorbBulletLevel2			= 5;
	public const int	s_SoulAbsorbBulletLevel3			= 10;

	/// 배경화면
	public const string s_SceneLoading						= "SceneLoading";
	public const string s_FadeInOut							= "Fade";
	
	/// 프리팹 경로
	public const string s_ResourceCameraPath				= "Prefab/Camera/";
	/// <summary>
	/// Each prefab path ends with a slash, so a name can be appended directly, e.g.
	/// s_ResourceUIPath + s_MessageBox gives "Prefab/UI/MessageBox".
	/// </summary>
	public const string s_ResourceObjectPath				= "Prefab/GameObject/";
	public const string s_ResourceUIPath					= "Prefab/UI/";
	
	/// ACTOR PART
	public const string s_Shadow							= "Shadow";

	/// STRUCTURE PART
	public const string s_StructureProp						= "StructureProp";

		/// 그리드 나타내는 프리팹들
	public const string s_TerrainGrid						= "TerrainGrid";
	public const string s_DropArea							= "DropArea";
	public const string s_SkillArea 						= "SkillArea";
	public const string s_Shield							= "Shield";
	
	/// ASSETBUNDLE PART
	public const string s_AssetBundleIcon					= "icon";
	
	/// 배틀 보류
	public const float	s_Hall_Destroy_Sec					= 0.2f;
	public const float	s_AnotherHall_Weight_Per			= 0.49f;
	public const float	s_DieAni_Time						= 2f;
	public const float	s_AICheckTime						= 0.5f;
	public const float	s_AuraTickTime						= 0.9f;
	public const float	s_BulletBuffTickTime				= 0.1f;
	public const float	s_ReserveResetTime					= 2f;
	public const float	s_SkillMoveCheckStartTime			= 2f;
	public const float	s_RushMoveCheckStartTime			= 0.5f;


	public const string	s_DropArea_Right					= "Right";
	public const string	s_DropArea_Front					= "Front";
	public const float	s_Arrive_Length						= 0.1f;
	/// <summary>
	/// The X value is the full width of 4, but the Z value is a half-length of 5, so the full Z
	/// length is 10.
	/// </summary>
	public const float	s_DropshipSizeX						= 4f;
	public const float	s_DropshipHalfSizeZ					= 5f;
	public const float	s_DropTimeDelta						= 0.1f;
	public const float	s_DropshipAniTime					= 1.5f;
	public const float	s_ResultDelayTime					= 2f;
	public const float	s_DropRandomRadius					= 3f;
	public const float	s_GuildArmyDropShipTime				= 10f;	// 휴먼 / 엘프 길드 수송기의 드랍 시간
	public const float	s_StormHeight						= 10f;

	public const float	s_Touch_Move_Offset					= 20f;
	public const float	s_HealSerach_RangeDelta				= 1.5f;
	public const float	s_MultipleSerach_RangeDelta			= 1.2f;
	public const float	s_KnockbackSpeed					= 20f;
	public const float	s_RushSpeed							= 50f;

	public const float	s_BattleBackSpeedDelta				= 0.3f;

	/// <summary>
	/// These IDs are long.MaxValue − 1 and long.MaxValue − 2, so they differ from each other and
	/// from long.MaxValue itself.
	/// </summary>
	public const long	s_PracticePcNo				= 9223372036854775806;		// Practice(Guild) Pc's no
	public const long	s_PracticeMasterID			= 9223372036854775805;		// Practice(Guild) SourceMasterID

	public const float	s_HalfHeroDefneceStructureSize		= 2.5f;
	/// <summary>
	/// The value is stored already squared: 2.89 is 1.7 × 1.7. Comparing it with a squared distance
	/// such as Vector3.sqrMagnitude therefore tests a distance of 1.7 without taking a square root.
	/// </summary>
	public const float	s_FindTargetIgnoreDistSqr			= 2.89f;

	public const float	s_MoveSkillUnitDeltaMax				= 3f;
	public const float	s_MoveSkillUnitCostDelta			= 60f;
	public const float	s_BattleDefenceRefreshRate			= 1200f;

	/// For Condition
	public const uint	s_UndeadTransportSoundTID			= 210300;

	/// For Unique ID
	public const ushort s_DropshipID						= 10000;
	/// <summary>
	/// ID bases are ushort, whose limit is 65535, and the highest base here is 55001. Most bases
	/// are spaced at least 100 apart. The two guild-army dropships take the consecutive values
	/// 43000 and 43001, as do the two 3D UI dummies, 55000 and 55001.
	/// </summary>
	public const ushort s_ReplayDropShipID					= 11000;
	public const ushort s_OwnerTowerUnitID					= 12000;
	public const ushort s_EnemyTowerUnitID					= 13000;
	public const ushort s_PrisonerCreatureID				= 14000;
	public const ushort s_RaceSummonParnetID				= 15000;
	public const ushort s_SummonCreatureID					= 16000;
	public const ushort s_HeroID							= 20000;
	public const ushort s_ReplayHeroID						= 20100;
	public const ushort s_EnemyHeroID						= 20500;
	public const ushort s_DefenceDropShipID					= 21000;
	public const ushort s_BossID							= 30000;
	public const ushort s_OwnWorkerID						= 40000;
	public const ushort s_OtherWorkerID						= 41000;
	public const ushort s_SupportedWorkerID					= 41100;
	public const ushort s_DefenceScoutID					= 41200;
	public const ushort s_GuildArmyHumanDropShipID			= 43000;
	public const ushort s_GuildArmyElfDropShipID			= 43001;
	public const ushort s_GuildArmyID						= 44000;
	public const ushort s_BattleGuildArmyID					= 45000;
	public const ushort s_DirectDropShipID					= 50000;		// 외부 출격, 직접 출두
	public const ushort s_3D_UI_CharacterID					= 55000;		// 3D 치장 UI 디스플레이용 CreatureBase 더미.
	public const ushort s_3D_UI_StructureID					= 55001;		// 3D 치장 UI 디스플레이용 StructureBase 더미.

	public static readonly Vector3 s_LinePosDelta			= new Vector3(-1f, 0f, -1f);
	// 배틀 리워드 아이템
	public static readonly ushort[] s_BattleRewardID		= new ushort[(int)GlobalType.HeroType.MAX] { 0, 42000, 42001, 0, 0, 42002, 0, 0, 0, 42003, 0, 0 };


	/// <summary>
	/// Each conversion pair is a pair of reciprocals: 2.5 × 100 = 250 and 250 × 0.01 = 2.5. The
	/// value and percent pair works the same way, e.g. 35 × 0.01 = 0.35.
	/// </summary>
	public const float	s_MeterToCenti						= 100;
	public const float	s_CentiToMeter						= 0.01f;
	public const float	s_ValueToPer						= 0.01f;
	public const float	s_PerToValue						= 100;
	/// <summary>
	/// "N0" is the .NET numeric format with group separators and no decimals, so 1234567.8 formats
	/// as "1,234,568" under an English culture.
	/// </summary>
	public const string	s_UINumberStyle						= "N0";
	/// <summary>
	/// Appending it to an icon name, e.g. "TownHall" + "_Full", gives "TownHall_Full".
	/// </summary>
	public const string s_FullIconAddName					= "_Full";
	public const float	s_Show_HPBar_Time					= 4f;
	public const float	s_Rim_Power							= 0.5f;

	public static readonly Color	LABEL_WHITE				= new Color(1f, 1f, 1f, 1f);
	public static readonly Color	LABEL_RED				= new Color(1f, 0f, 0f, 1f);
	public static readonly Color	LABEL_GREEN				= new Color(0f, 1f, 0f, 1f);
	/// <summary>
	/// Color32 components are bytes that convert implicitly to Color by dividing by 255, so 159
	/// becomes about 0.624 and 107 about 0.42.
	/// </summary>
	public static readonly Color	LABEL_GRAY				= new Color32(159, 159, 159, 255);
	public static readonly Color	LABEL_POSITIVE			= new Color32(0, 255, 107, 255);

	/// <summary>
	/// These four colors take their alpha from s_Rim_Power, so changing that one const changes the
	/// alpha of all of them.
	/// </summary>
	public static readonly Color	RED_Alpha				= new Color(1f, 0f, 0f, s_Rim_Power);
	public static readonly Color	GREEN_Alpha				= new Color(0f, 1f, 0f, s_Rim_Power);
	public static readonly Color	BLUE_Alpha				= new Color(0f, 0f, 1f, s_Rim_Power);
	public static readonly Color	Rim_Color				= new Color(0, 1, 1, s_Rim_Power);

	public static readonly Color	s_NickNameColor_Me		= new Color32(76, 143, 255, 255);
	public static readonly Color	s_NickNameColor_You		= new Color32(255, 151, 58, 255);

	public static readonly Color[]	s_GuildEmblemColor		= new Color[] {
		new Color32(255, 255, 255, 255),
		new Color32(205,  35,  35, 255),
		new Color32(204, 215, 217, 255),
		new Color32(185,   4, 235, 255),
		new Color32( 12, 218, 236, 255),
		new Color32(125, 207,  53, 255),
		new Color32(255, 172,  27, 255),
		new Color32(176, 129,  77, 255),
		new Color32( 47, 224, 193, 255),
		new Color32( 17,  12,   6, 255)
	};

	public const string s_HeroPieceBorder					= "HeroPieceBorder";
	public const string s_Tag_DropArea						= "Tag_DropArea";
	public const string s_Tag_StructureGrid					= "Tag_StructureGrid";
	public const string s_Tag_Gather						= "Tag_Gather";
	public const string s_Tag_SkillArea						= "Tag_SkillArea";
	public const string s_Tag_StructureNormal				= "Tag_StructureNormal";
	public const string s_Tag_StructureDeffence				= "Tag_StructureDeffence";
	public const string s_Tag_StructureMine					= "Tag_StructureMine";
	public const string s_Tag_CreatureNormal				= "Tag_CreatureNormal";
	public const string s_Tag_CreatureHero					= "Tag_CreatureHero";

	public const string s_SelectObject						= "SelectObject";
	public const string s_SelectObject_Arrow				= "Arrow";

	/// <summary>
	/// A battle result has at most 3 stars, and its value is capped at 9999, the same figure as
	/// s_Max_Range.
	/// </summary>
	public const int	s_MaxBattleResultStar				= 3;
	public const float	s_MaxBattleValue					= 9999f;

	public const int	s_BattleRandSeedLength				= 10000;
	public const float	s_MaxTimeScale						= 5f;
	public const uint	s_ReplayStartDeltaTime				= 1;
	public const uint	s_PlayerMapTID						= 100;

	public const float	s_Tooltip_ShowTime					= 5f;
	public const float	s_Tooltip_TweenTime					= 0.5f;

	public const string s_AdditionalObject_Prefab			= "structure_additional";
	public const string s_AdditionalObjectGroundTile_Soil	= "Ground_1";
	public const string s_AdditionalObjectGroundTile_Stone	= "Ground_2";
	public const string s_AdditionalObjectWorking			= "Build";
	public const string s_AdditionalObjectDestroyed			= "Destroy";
	public const string s_AdditionalObjectArrow				= "Arrow";
	public const string s_AdditionalObjectUpgrade			= "Upgrade";
	public const string s_AdditionalObjectWood				= "Wood";
	public const string s_AdditionalObjectStone				= "Stone";

	/// <summary>
	/// The Min/Max pairs below give the two ends of a span, e.g. 8 to 15 and 5 to 10. Each Min is
	/// kept no greater than its Max.
	/// </summary>
	public const float	s_GroundTileScale					= 0.25f;
	public const float	s_IDLE2_Change_TimeMin				= 8f;
	public const float	s_IDLE2_Change_TimeMax				= 15f;
	public const float	s_Structure_Rotate_TimeMin			= 5f;
	public const float	s_Structure_Rotate_TimeMax			= 10f;
	public const int	s_Structure_Rotate_Angle_Threshold	= 60;
	public const float	s_IdleWaitTimeMin					= 1.5f;
	public const float	s_IdleWaitTimeMax					= 2.5f;
	public const float	s_WorkerAddDeltaTime				= 0.5f;
	public const float	s_WorkerBuildMoveSpeedDelta			= 1f;
	public const float	s_WorkerBuildStateTimeMin			= 8f;
	public const float	s_WorkerBuildStateTimeMax			= 11f;

	public const string s_ShaderTexturePath					= "Texture/Shader/";

	// 건물 카메라
	public const float	s_StructureCamPosX					= 3600f;
	public const float	s_StructureCamDeltaMax				= 75f;

	public const byte	s_MaxDropShipUnit					= 100;

	// 배틀용 마나 등 
	public const byte	s_BattleManaPosIndexCount			= 2;

	// Notice Message 관련 상수
	public const float	s_Show_NoticeMessage_PosY			= 110f;
	/// <summary>
	/// A normal notice shows for 5. An urgent one adds s_Show_UrgentNoticeMessage_AddTime on top of
	/// that, giving 5 + 5 = 10.
	/// </summary>
	public const float	s_Show_NoticeMessage_Time			= 5f;
	public const float	s_Show_UrgentNoticeMessage_AddTime	= 5f;
	public const float  s_Show_NoticeMessage_FadeTime		= 0.5f;
	public const float  s_Show_NoticeMessage_MoveTime		= 0.2f;

	// 배틀보드 풀링용
	public const string s_MessageBox						= "MessageBox";
	public const string s_NoticeMessage						= "NoticeMessage";

	/// <summary>
	/// Labels rise from 150 to 315, a climb of 165, after a start delay of 0.7.
	/// </summary>
	public const float	s_LabelMoveStartHeight				= 150f;
	public const float	s_LabelMoveEndHeight				= 315f;
	public const float	s_LabelMoveStartDelay				= 0.7f;
	public const float	s_LabelMoveDelay					= 2f;

	public const float	s_IconUICurvedMoveDelay				= 1.3f;
	
	public const string s_RewardPopup						= "RewardPopup";
	
	public const float	s_MoneyChangeTime					= 2.5f;
	public const float	s_MoneyScaleTime					= 0.02f;
	
	public const float	s_IconUIFirstMoveRadius				= 70f;
	public const float	s_IconUIFirstMoveDelay				= 0.5f;
	public const float	s_IconUIFirstMoveWaitTime			= 0.15f;
	public const float	s_IconUISecondMoveDelay				= 0.8f;
	
	public const float	s_IconUIFountainRadius				= 100f;
	public const float	s_IconUIFountainMoveDelay			= 1f;

	public const byte	s_IconExpMoveAmount					= 10;
	
	public const float	s_ViewRotateDelta					= 0.4f;
	public const string s_Tutorial							= "UITutorial";

	public const string s_CashDisplay						= "CashDisplay";

	/// ActionMenu ActionName
	public const string s_UI_ActionMenu_Cancel				= "CancelBtn";
	public const string s_UI_ActionMenu_Boost				= "BoostBtn";
	public const string s_UI_ActionMenu_Reward				= "RewardBtn";
	public const string s_UI_ActionMenu_Info				= "InfoBtn";
	public const string s_UI_ActionMenu_Upgrade				= "UpgradeBtn";
	public const string s_UI_ActionMenu_MaxLevel			= "MaxLevelBtn";
	public const string s_UI_ActionMenu_Action				= "ActionBtn";
	public const string s_UI_ActionMenu_Action2				= "ActionBtn2";

	public const int	s_MaxRewardResourceCount			= 4;

	/// Achievemnet Step Count
	public const int	s_Max_Achieve_step					= 3;

	public const float	s_AchieveCompleteEffectTime			= 2f;
	public const float	s_MailItemUseEffectTime				= 2f;
	
	public const float	s_TooltipBGDelta					= 30f;

	public const int	s_MaxChatDataCount					= 200;

	public const int	s_MaxAvailableSupportUnitCnt		= 5;

	public const string	s_AllyHpBar_SpriteName				= "ProgressBar_White";
	public const string	s_EnemyHpBar_SpriteName				= "Progressbar_02";

	/// This is the maximum number available to register at a time.
	public const int	s_Max_Battle_UnitSlot				= 7;
	public const int	s_Max_Battle_SkillSlot				= 8;

	public const float	s_BattleVersusAniTime				= 0.3f;
	public const int	s_MaxLoadingTipCount				= 5;

	public const string	s_TargetOuterRange					= "FX_Range_01";
	public const string	s_TargetInnerRange					= "FX_Range_02";
	public const float	s_RangeEffectScale					= 0.2f;

	public const string	s_RaceSkillFrame					= "IconSlot03";
	public const string	s_RaceSkillPassiveFrame				= "SelectBorder02";

	public const byte	s_GuildWarWinRateCount				= 7;

	// HudBar 높이 상수
	public const float	s_OccupationIconHeight				= 30f;
	public const float	s_CreatureIconHeight				= 30f;

	public const int	s_MessageBoxTutorialDepth			= 999;

	public const int	s_SpeechBubbleBlank					= 20;
	public const int	s_SpeechBubbleMinWidth				= 120;
	
	public const float	s_LoginAccountCautionTime			= 1.5f;
	/// 임시로...
	public const int	s_InvalidIndex						= -1;
	public const int	s_StructureLayout_Slot_Max			= 3;

	public const float	s_CloseTimePopupUI					= 3f;

	/// <summary>
	/// These are Animator state hashes indexed by (int)CreatureAniType. The size is the enum's MAX,
	/// and C# requires the 14 listed entries to match it, so the entries must stay in the enum's
	/// order. A value added to the enum needs a new entry here. StringToHash returns the same int
	/// for the same string, so these hashes match what Unity computes for states with these names.
	/// </summary>
	public static readonly int[] CREATURE_AS_TYPE = new int[(int)GlobalType.CreatureAniType.MAX]
	{
		Animator.StringToHash("IDLE_01"),
		Animator.StringToHash("IDLE_02"),
		Animator.StringToHash("MOVE"),
		Animator.StringToHash("DIE_01"),
		Animator.StringToHash("DIE_02"),
		Animator.StringToHash("ATTACK_01"),
		Animator.StringToHash("ATTACK_02"),
		Animator.StringToHash("SKILL_01"),
		Animator.StringToHash("SKILL_02"),
		Animator.StringToHash("SKILL_03"),
		Animator.StringToHash("SKILL_04"),
		Animator.StringToHash("ACTION_01"),
		Animator.StringToHash("ACTION_02"),
		Animator.StringToHash("LOBBY_IDLE_01"),
	};

	/// <summary>
	/// Structure states reuse the creature state names, so IDLE_01 here has the same hash as the
	/// IDLE_01 entry in CREATURE_AS_TYPE. The four entries follow the order of StructureAniType.
	/// </summary>
	public static readonly int[] STRUCTURE_AS_TYPE			= new int[(int)GlobalType.StructureAniType.MAX]
	{
																Animator.StringToHash("IDLE_01"),
																Animator.StringToHash("IDLE_02"),
																Animator.StringToHash("DIE_01"),
																Animator.StringToHash("ATTACK_01"),
	};

	/// <summary>
	/// These are built from the same strings as the ATTACK_01 and ATTACK_02 entries of
	/// CREATURE_AS_TYPE, so they hold the same hashes.
	/// </summary>
	public static readonly int AS_ATTACK_01 						= Animator.StringToHash("ATTACK_01");
	public static readonly int AS_ATTACK_02 						= Animator.StringToHash("ATTACK_02");

	/// <summary>
	/// The AP_ hashes come from the mixed-case parameter spellings, such as "Idle_01". These are
	/// different strings from the upper-case state names above, so the two sets of hashes are not
	/// interchangeable.
	/// </summary>
	public static readonly int AP_IDLE_01							= Animator.StringToHash("Idle_01");
	public static readonly int AP_IDLE_02							= Animator.StringToHash("Idle_02");
	public static readonly int AP_ATTACK_01							= Animator.StringToHash("Attack_01");
	public static readonly int AP_ATTACK_02							= Animator.StringToHash("Attack_02");
	public static readonly int AP_DIE_01							= Animator.StringToHash("Die_01");
	public static readonly int AP_DIE_02							= Animator.StringToHash("Die_02");
	public static readonly int AP_MOVESPEED							= Animator.StringToHash("MoveSpeed");
	/// <summary>
	/// One parameter hash per skill slot. The four initializers fix CreatureSkillCount at 4, and
	/// AP_SKILLPARAM reads these entries by a one-based number.
	/// </summary>
	public static readonly int[] AP_SKILL							= new int[(int)GlobalType.CreatureSkillCount] {
																Animator.StringToHash("Skill_01"),
																Animator.StringToHash("Skill_02"),
																Animator.StringToHash("Skill_03"),
																Animator.StringToHash("Skill_04")
	};

	public static readonly int AP_CARRYMOVESPEED 					= Animator.StringToHash("CarrySpeed");
	public static readonly int AP_ACTION_01							= Animator.StringToHash("Action_01");
	public static readonly int AP_ACTION_02							= Animator.StringToHash("Action_02");
	public static readonly int AP_LOBBY_IDLE_01						= Animator.StringToHash("LIdle_01");

	/// <summary>
	/// Casts the enum to its number and indexes CREATURE_AS_TYPE, so a value of 0 gives the hash of
	/// "IDLE_01". Passing MAX, or any value outside 0 to 13, throws IndexOutOfRangeException.
	/// </summary>
	public static int CREATURE_AS_HASH(GlobalType.CreatureAniType type)
	{
		int index = (int)type;
		return CREATURE_AS_TYPE[index];
	}

	/// <summary>
	/// Same lookup for structures. Valid values are 0 to 3, so StructureAniType.MAX itself is out
	/// of range and throws.
	/// </summary>
	public static int STRUCTURE_AS_HASH(GlobalType.StructureAniType type)
	{
		int index = (int)type;
		return STRUCTURE_AS_TYPE[index];
	}

	/// <summary>
	/// Takes a one-based skill number and subtracts 1 before indexing, so 1 gives Skill_01 and 4
	/// gives Skill_04. Passing 0 or 5 falls outside the four-entry array and throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static int AP_SKILLPARAM(int idx)
	{
		return AP_SKILL[idx - 1];
	}

	#region Path
	/// <summary>
	/// Sound folder names carry no trailing slash, unlike the prefab paths above.
	/// </summary>
	public const string s_SoundEffectPath					= "effect";
	public const string s_SoundUIPath						= "ui";
	public const string s_SoundBGMPath						= "bgm";
	#endregion
	
	#region Effect
	/// <summary>
	/// SKILL_ETC_AIM_EFFECT_TIME and SKILL_HIT_EFFECT_TIME at the end both alias this base time of
	/// 3, so changing it changes both.
	/// </summary>
	public const float	s_Base_EffectTime					= 3f;
	public const float	s_BaseEffectDeltaHeight				= 0.1f;
	public const float	s_HudEffectDeltaHeight				= 0.5f;
	public const float	s_HitEffect_BaseRadius				= 5f;
	public const float	s_CreatureEffect_BaseSize			= 1f;
	/// <summary>
	/// Aliased as BUILDING_SIZE_DIV at the end of the class, so both names always read 6.8.
	/// </summary>
	public const float	s_StructureEffect_BaseSize			= 6.8f;
	
	public const float	s_BulletRandomDelta					= 0.5f;
	public const float	s_BaseBulletSpeed					= 20f;
	/// <summary>
	/// Unlike its const neighbors, this is a mutable static and can be changed at run time.
	/// </summary>
	public static float	s_BulletLaserEffectTick				= 1f;
	public const float	s_BulletLaserDestroyDelay			= 0.5f;
	public const float	s_BulletLaserContinueTick			= 0.1f;
	public const float	s_ParabolaGuidedSpeedDelta			= 2f;
	
	public const float	s_AccelerationLinearPer				= 0.5f;
	public const float	s_AccelerationParabolaPer			= 0.3f;

	public const float	s_BrokenEffectPer					= 0.5f;
	public const float	s_RecoveryStructureTime				= 10f;

	// Battle Start 카메라 이동 시간
	public const float	s_BattleStartMoveEffectTime			= 15f;
	
	// 숨기는 이펙트
	public const float	s_HidingEffect_Alpha				= 0.5f;
	
	// Destroy할 때의 이펙트
	public static readonly string[] s_RegenEffect			= new string[] {  "FX_Regen",    "FX_Regen",    "FX_E_Regen",    "FX_U_Regen"     };
	/// <summary>
	/// These effect arrays are not sized by RaceType, but each lists four names in the same
	/// neutral, human, elf, undead order. Neutral and human share the unprefixed name, while elf
	/// and undead use the FX_E_ and FX_U_ forms. The exception is the assemble-troops loop, which
	/// uses the unprefixed name for undead too.
	/// </summary>
	public static readonly string[] s_StructureBroken		= new string[] {  "FX_Structure_Broken",    "FX_Structure_Broken",    "FX_E_Structure_Broken",    "FX_U_Structure_Broken" };
	public static readonly string[] s_StructureUpgradeEffect	= new string[] {  "FX_Structure_LvUp"    ,    "FX_Structure_LvUp"    ,    "FX_E_Structure_LvUp"    ,    "FX_U_Structure_LvUp"     };
	public static readonly string s_SkillTowerCreateEffect	= "FX_SkillTowerCreate";
	public static readonly string[] s_AssembleTroopsLoop 	= new string[]{ "FX_AssembleTroops_Loop", "FX_AssembleTroops_Loop", "FX_E_AssembleTroops_Loop", "FX_AssembleTroops_Loop"  };

	// 공속 이펙트..등의 매니저 용
	public const string	s_ManaEffect							= "FX_Mana_01";
	public const string	s_BattleTouchTarget						= "FX_Touch_Target_01";
	public const string s_BattleStartMoveEffect					= "FX_Unit_StartMove";		// Battle Start Effect Prefab

	public const string	s_EffectUndeadPotarl					= "FX_U_Potal";
	public const string s_EffectSelectHero						= "FX_Select_Hero";
	/// <summary>
	/// This is a composite format string: string.Format(s_FX_RaceEffect, "H") gives
	/// "FX_RaceEffect_H".
	/// </summary>
	public const string	s_FX_RaceEffect							= "FX_RaceEffect_{0}";

	// 트레일 삭제 시간 Delta Time
	public const float	s_TrailDestroyTimeDelta					= 0.5f;
	
	/// Wait effect 용
	public const float	s_MeleeHitEffectDelta					= 0.8f;	// 바닥에서 단순 다가가며 떄릴 때의 높이
	#endregion

	// Names the skill and screen code reads these values under.
	public const float	PERCENT								= s_ValueToPer;
	/// <summary>
	/// Each alias is a const set equal to an earlier const, so it always carries the same value and
	/// follows any change to its source. For example, PERCENT is 0.01 and RADIUS_INFINITY is 9999.
	/// </summary>
	public const float	RADIUS_INFINITY						= s_Max_Range;
	public const float	BUILDING_SIZE_DIV					= s_StructureEffect_BaseSize;
	public const float	SKILL_ETC_AIM_EFFECT_TIME			= s_Base_EffectTime;
	public const float	SKILL_HIT_EFFECT_TIME				= s_Base_EffectTime;
	public const int	SKILL_SOUL_ABSORB_MAX				= s_SoulAbsorbBulletLevel3;
	public const int	SKILL_SOUL_ABSORB_EFFECT_MAX_COUNT	= s_SoulAbsorbBulletMaxLevel;
	public const ushort	SUMMON_RACE_UNDEAD_OBJECT_ID		= s_RaceSummonParnetID;
	public const ushort	SUMMON_CREATURE_OBJECT_ID			= s_SummonCreatureID;
	/// <summary>
	/// byte.MaxValue is 255, the highest value a byte can hold.
	/// </summary>
	public const byte	DROP_INDEX_GROUP_UNDEAD				= byte.MaxValue;		// summoned undead: no drop group
	public const int	RQI_EFFECT							= 3200;					// effects over the UI (3000), under popups (3400)
	/// <summary>
	/// These repeat the four screen ratios under a second set of names, e.g. s_Screen_16x9_Ratio is
	/// 1.7777778.
	/// </summary>
	public const float	s_Screen_4x3_Ratio					= s_ScreenRatio_4x3;
	public const float	s_Screen_3x2_Ratio					= s_ScreenRatio_3x2;
	public const float	s_Screen_16x10_Ratio				= s_ScreenRatio_16x10;
	public const float	s_Screen_16x9_Ratio					= s_ScreenRatio_16x9;

	#region TableValue
	/// <summary>
	/// Five localization keys in the order fire, water, wind, dark, light. Any index outside 0 to 4
	/// throws.
	/// </summary>
	public static readonly	string[] s_PropertyString			= new string[] { "&(UI_PROPERTYNAME_FIRE)", 	"&(UI_PROPERTYNAME_WATER)",	 	"&(UI_PROPERTYNAME_WIND)", 		"&(UI_PROPERTYNAME_DARK)", 		"&(UI_PROPERTYNAME_LIGHT)" 		};


	#endregion
}
