public enum SgTrGameMail : ushort
{
	/// <summary>
	/// Codes start at 7500; Max is 7505 and not a message.
	/// </summary>
	eSgTrGameMailListInfoReq = 7500,
	eSgTrGameMailListInfoAck,
	eSgTrGameMailArriveNtf,
	eSgTrGameMailReceiptReq,
	eSgTrGameMailReceiptAck,
    eSgTrGameMailMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_MAIL_BEGIN = eSgTrGameMailListInfoReq - 1,
	SG_TR_GAME_MAIL_END = eSgTrGameMailMax + 1,
};
