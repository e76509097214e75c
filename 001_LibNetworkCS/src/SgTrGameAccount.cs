/// <summary>
/// Game-account message codes that start at 6100 and rise by one through implicit values, so
/// LoginAck is 6101 and eSgTrGameAccountMax is 6119. Inserting a member shifts every later code.
/// </summary>
public enum SgTrGameAccount : ushort
{
	eSgTrGameAccountLoginReq = 6100,
	eSgTrGameAccountLoginAck,
	eSgTrGameAccountLoginByNameReq,
	eSgTrGameAccountKickOutNtf,
	eSgTrGameAccountContentsOptionReq,
	eSgTrGameAccountContentsOptionAck,
	eSgTrGameAccountPlayRaceSelectReq,
	eSgTrGameAccountPlayRaceSelectAck,
	eSgTrGameAccountClientSystemInfoCNtf,
	eSgTrGameAccountAgreementReq,
	eSgTrGameAccountAgreementAck,
	eSgTrGameAccountSNSLoginReq,
	eSgTrGameAccountSNSLoginAck,
	eSgTrGameAccountSNSCheckReq,
	eSgTrGameAccountSNSCheckAck,
	eSgTrGameAccountDeleteReq,
	eSgTrGameAccountDeleteAck,
	eSgTrGameAccountDeleteCancelReq,
	eSgTrGameAccountDeleteCancelAck,
	eSgTrGameAccountMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_ACCOUNT_BEGIN = eSgTrGameAccountLoginReq - 1,
	/// <summary>
	/// With Max at 6119, END is 6120 and BEGIN is 6099.
	/// </summary>
	SG_TR_GAME_ACCOUNT_END = eSgTrGameAccountMax + 1,
};
