public enum SgTrGameCommon : ushort
{
	/// <summary>
	/// Codes start at 6000 and count up implicitly; inserting a member shifts all later codes.
	/// </summary>
	eSgTrGameCommonErrorNtf = 6000,
	eSgTrGameCommonJsonReq,
	eSgTrGameCommonJsonAck,
	eSgTrGameCommonMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_COMMON_BEGIN = eSgTrGameCommonErrorNtf - 1,
	SG_TR_GAME_COMMON_END = eSgTrGameCommonMax + 1,
};
