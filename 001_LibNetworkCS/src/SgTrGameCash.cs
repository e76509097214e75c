public enum SgTrGameCash : ushort
{
	/// <summary>
	/// Codes start at 7800 and count up implicitly; inserting a member shifts all later codes.
	/// </summary>
	eSgTrGameCashUpdateNtf = 7800,
	eSgTrGameCashShopCategoryReq,
	eSgTrGameCashShopCategoryAck,
	eSgTrGameCashShopInfoReq,
	eSgTrGameCashShopInfoAck,
	eSgTrGameCashShopBuyReq,
	eSgTrGameCashShopBuyAck,
	eSgTrGameCashShopGiftCheckReq,
	eSgTrGameCashShopGiftCheckAck,
	eSgTrGameCashShopGiftReq,
	eSgTrGameCashShopGiftAck,
	/// <summary>
	/// Max is one past the last code, 7811, and not a message.
	/// </summary>
	eSgTrGameCashMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_CASH_BEGIN = eSgTrGameCashUpdateNtf - 1,
	SG_TR_GAME_CASH_END = eSgTrGameCashMax + 1,
};
