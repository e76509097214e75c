
/// <summary>
/// Guild joining mode: All or Any 0, Auto 1, Manual 2, with Max implicitly 3.
/// </summary>
public enum GuildJoinType : byte
{
	All = 0,
	Any = All,
	Auto = 1,
	Manual = 2,
	
	Max,
}
