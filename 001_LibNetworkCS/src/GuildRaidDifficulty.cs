
/// <summary>
/// Guild raid difficulty from Easy 0 to VeryHard 3, with Max 4 as the count.
/// </summary>
public enum GuildRaidDifficulty : byte
{
	Easy		= 0,
	Normal		= 1,
	Hard		= 2,
	VeryHard	= 3,
	
	Max			= 4,
}
