/// <summary>
/// Shop group. The base 7000 is TrGameStart plus TrGameShop (10) times TrStep.
/// </summary>
public enum SgTrGameShop : ushort
{
	eSgTrGameShopOpenReq = 7000,
	eSgTrGameShopOpenAck = 7001,

	eSgTrGameShopUpdateReq = 7002,
	eSgTrGameShopUpdateAck = 7003,

	eSgTrGameShopBuyReq = 7004,
	eSgTrGameShopBuyAck = 7005,

	//무료상자
	eSgTrGameShopOpenFreeBoxReq = 7006,
	eSgTrGameShopOpenFreeBoxAck = 7007,

	eSgTrGameShopFreeBoxInfoReq = 7008,
	eSgTrGameShopFreeBoxInfoAck = 7009,
	
	/// <summary>
	/// Implicitly 7010, one past eSgTrGameShopFreeBoxInfoAck.
	/// </summary>
	eSgTrGameShopMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_SHOP_BEGIN = eSgTrGameShopOpenReq - 1,
	SG_TR_GAME_SHOP_END = eSgTrGameShopMax + 1,
}
