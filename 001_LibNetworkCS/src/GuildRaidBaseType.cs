
/// <summary>
/// Guild raid base kind: HQ 0 or Camp 1, with Max 2 as the count.
/// </summary>
public enum GuildRaidBaseType : byte
{
	HQ			= 0,
	Camp		= 1,
	
	Max			= 2,
}
