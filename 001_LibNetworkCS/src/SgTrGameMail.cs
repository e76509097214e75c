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
};
