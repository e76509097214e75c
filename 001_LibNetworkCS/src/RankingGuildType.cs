
/// <summary>
/// Guild ranking board: Normal 0, War 1, Raid 2, with Max 3; BattleOccupation 4 and GuildPoint 5
/// sit beyond Max.
/// </summary>
public enum RankingGuildType :byte
{
	Normal	= 0,
	Guild	= Normal,
	Trophy	= Normal,
	War		= 1,
	GuildWar	= War,
	Raid	= 2,
	GuildRaid	= Raid,
	
	Max		= 3,
	SIZE	= Max,
	BattleOccupation	= 4,
	GuildPoint	= 5,
}
