public enum SgTrGameEvent : ushort
{
	/// <summary>
	/// Codes start at 6200; Max is 6203 and not a message.
	/// </summary>
	eSgTrGameEventListReq = 6200,
	eSgTrGameEventListAck,
	eSgTrGameEventInfoNtf,
    eSgTrGameEventMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_EVENT_BEGIN = eSgTrGameEventListReq - 1,
	SG_TR_GAME_EVENT_END = eSgTrGameEventMax + 1,
};
