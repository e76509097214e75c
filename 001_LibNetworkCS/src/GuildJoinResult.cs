
public enum GuildJoinResult :byte
{
	/// <summary>
	/// Byte values are sent as-is, so renumbering breaks the server exchange.
	/// </summary>
	Accept		= 0, // 가입승인
	Reject		= 1, // 가입거절
        Invalid		= 2, // 처리불가능
        Kickout		= 3,
}
