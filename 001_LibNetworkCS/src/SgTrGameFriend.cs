/// <summary>
/// Friend message codes 7100 to 7109 in request/reply pairs; the implicit values make
/// eSgTrGameFriendMax 7110.
/// </summary>
public enum SgTrGameFriend : ushort
{
	eSgTrGameFriendListInfoReq = 7100,
	eSgTrGameFriendListInfoAck,
	eSgTrGameFriendRequestListInfoReq,
	eSgTrGameFriendRequestListInfoAck,
	eSgTrGameFriendAcceptListInfoReq,
	eSgTrGameFriendAcceptListInfoAck,
	eSgTrGameFriendFindInfoReq,
	eSgTrGameFriendFindInfoAck,
	eSgTrGameFriendJoinReq,
	eSgTrGameFriendJoinAck,
	eSgTrGameFriendMax,
};
