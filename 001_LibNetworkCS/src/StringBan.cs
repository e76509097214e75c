/// <summary>
/// Starts at 1. Chat is implicitly 2.
/// </summary>
public enum StringBan : byte
{
	Name = 1,
	PlayerName = Name,
	Chat,
	CHAT_ALL = Chat,
}

/// <summary>
/// Starts at 1. IncludingWord is implicitly 2.
/// </summary>
public enum StringBanCheck : byte
{
	/// <summary>
	/// 같은 단어
	/// </summary>
	SameWord = 1,
	/// <summary>
	/// 포함 단어
	/// </summary>
	IncludingWord,
}
