
public enum GuildPointType : byte
{
	/// <summary>
	/// Values are stored per point source; appending keeps existing numbers stable, while inserting
	/// shifts them.
	/// </summary>
	Command							= 0,		// 작전교본
	StructureBuildEnd				= 1,		// 건물건설(강화)
	UnitUpgradeEnd					= 2,		// 유닛강화
	RaceSkillUpgradeEnd				= 3,		// 종족연구
	DefenceSkillUpgradeEnd			= 4,		// 방어연구
	GlobalBuffUpgradeEnd			= 5,		// 경제강화
	HeroLvUpEnd						= 6,		// 영웅정신강화
	HeroSkillLvUpEnd				= 7,		// 스킬정신강화
	BattleOccupationWin				= 8,		// 자원점령 성공전투
	BattlePvPWin					= 9,		// PvP승리 전투
	BattlePvPLoss					= 10,		// PvP패배 전투
	GuildRaidAttendence				= 11,		// 기여 참전
	GuildWarAttendence				= 12,		// 길드전 참전
        GuildUnitDonate					= 13,		// 길드 유닛 기부
        Gather							= 14,		// 유저 채집 정보
}
