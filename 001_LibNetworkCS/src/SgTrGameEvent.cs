public enum SgTrGameEvent : ushort
{
	/// <summary>
	/// Codes start at 6200; Max is 6203 and not a message.
	/// </summary>
	eSgTrGameEventListReq = 6200,
	eSgTrGameEventListAck,
	eSgTrGameEventInfoNtf,
    eSgTrGameEventMax,
};
