
public enum PcBuffFromType : byte
{
	Mail			= 0,	// 메일에서
	Event			= 1,	// 직접적인 이벤트에서
	GuildRaid		= 2,

	/// <summary>
	/// Max is the count of buff sources (3), not a real source.
	/// </summary>
	Max				= 3,
}
