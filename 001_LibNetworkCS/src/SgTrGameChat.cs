public enum SgTrGameChat : ushort
{
	/// <summary>
	/// Codes start at 8000 and count up implicitly; inserting a member shifts all later codes.
	/// </summary>
	eSgTrGameChatReq = 8000,
	eSgTrGameChatAck,
	eSgTrGameChatChannelMoveReq,
	eSgTrGameChatChannelMoveAck,
	eSgTrGameChatChannelUserCntSyncReq,
	eSgTrGameChatChannelUserCntSyncAck,
	eSgTrGameChatChannelUserCntChangedNtf,
    eSgTrGameChatGuildReq,
    eSgTrGameChatGuildAck,
    eSgTrGameChatGuildListReq,
	eSgTrGameChatGuildListAck,
    /// <summary>
    /// Max is one past the last code, 8011, and not a message.
    /// </summary>
    eSgTrGameChatMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_CHAT_BEGIN = eSgTrGameChatReq - 1,
	SG_TR_GAME_CHAT_END = eSgTrGameChatMax + 1,
};
