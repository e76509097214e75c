
/// <summary>
/// Raid stats period 0 to 2 below Max 3, while None, Today and Yesterday sit above it at 4 to 6.
/// </summary>
public enum GuildRaidStatsType : byte
{
	LastWeek	= 0,
	Recent		= LastWeek,
	LastMonth	= 1,
	Total		= 2,
	
	Max			= 3,
	None		= 4,
	Today		= 5,
	Yesterday	= 6,
}
