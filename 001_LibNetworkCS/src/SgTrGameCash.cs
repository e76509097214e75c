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
};
