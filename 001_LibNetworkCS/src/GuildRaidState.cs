
public enum GuildRaidState :byte
{
	/// <summary>
	/// Byte values are sent as-is; keep the numbering fixed.
	/// </summary>
	Close		    = 0, // 닫힘.
	Open		    = 1, // 오픈. (출격가능)
	InCalculate		= 2, // 보상받기전단계
}
