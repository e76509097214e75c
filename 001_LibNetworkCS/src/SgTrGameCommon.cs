public enum SgTrGameCommon : ushort
{
	/// <summary>
	/// Codes start at 6000 and count up implicitly; inserting a member shifts all later codes.
	/// </summary>
	eSgTrGameCommonErrorNtf = 6000,
	eSgTrGameCommonJsonReq,
	eSgTrGameCommonJsonAck,
	eSgTrGameCommonMax,
};
