
public enum RankingGuildType :byte
{
	Normal	= 0,
	War		= 1,
	Raid	= 2,
	
	/// <summary>
	/// Max is the count of ranking types (3), not a real type.
	/// </summary>
	Max		= 3,
}
