/// <summary>
/// Hero request codes 8600 to 8609, where the list request is answered by ListNtf 8601 rather than
/// an Ack; Max is 8610.
/// </summary>
public enum SgTrGameHeroRequest : ushort
{
	eSgTrGameHeroRequestListReq = 8600,
	eSgTrGameHeroRequestListNtf,
	eSgTrGameHeroRequestExReq,
	eSgTrGameHeroRequestExAck,
	eSgTrGameHeroRequestStartReq,
	eSgTrGameHeroRequestStartAck,
	eSgTrGameHeroRequestCancelReq,
	eSgTrGameHeroRequestCancelAck,
	eSgTrGameHeroRequestRewardReceiveReq,
    eSgTrGameHeroRequestRewardReceiveAck,
    eSgTrGameHeroRequestMax,
};
