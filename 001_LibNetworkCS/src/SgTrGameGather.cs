/// <summary>
/// Gathering message codes numbered from 8100 by implicit increments, mostly request/reply pairs,
/// with one notification, UniqueCreatureUpdateNtf, at 8120. Max lands at 8127, and adding a member
/// mid-list renumbers everything after it.
/// </summary>
public enum SgTrGameGather : ushort
{
	/// <summary>
	/// This is the gather-start message at 8100, separate from the SG_TR_GAME_GATHER_BEGIN range
	/// marker, which is 8099.
	/// </summary>
	eSgTrGameGatherBeginReq = 8100,
	eSgTrGameGatherBeginAck,
	eSgTrGameGatherEndReq,
	eSgTrGameGatherEndAck,
	eSgTrGameGatherCancelReq,
	eSgTrGameGatherCancelAck,
	eSgTrGameGatherSpawnSlotAllReq,
	eSgTrGameGatherSpawnSlotAllAck,
	eSgTrGameGatherSpawnReq,
	eSgTrGameGatherSpawnAck,
	eSgTrGameGatherWorkerDonateInfoReq,
	eSgTrGameGatherWorkerDonateInfoAck,
	eSgTrGameGatherUniqueCreatureInfoReq,
	eSgTrGameGatherUniqueCreatureInfoAck,
	eSgTrGameGatherWorkerDonateRequestReq,
	eSgTrGameGatherWorkerDonateRequestAck,
	eSgTrGameGatherWorkerDonateRequestCancelReq,
	eSgTrGameGatherWorkerDonateRequestCancelAck,
	eSgTrGameGatherWorkerDonateReq,
	eSgTrGameGatherWorkerDonateAck,
	eSgTrGameGatherUniqueCreatureUpdateNtf,
	eSgTrGameGatherWorkerDonateEndReq,
	eSgTrGameGatherWorkerDonateEndAck,
	eSgTrGameGatherWorkerDonateCancelReq,
	eSgTrGameGatherWorkerDonateCancelAck,
	eSgTrGameGatherUniqueCreatureExtinctReq,
	eSgTrGameGatherUniqueCreatureExtinctAck,
    eSgTrGameGatherMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_GATHER_BEGIN = eSgTrGameGatherBeginReq - 1,
	/// <summary>
	/// Max is 8127, so END is 8128.
	/// </summary>
	SG_TR_GAME_GATHER_END = eSgTrGameGatherMax + 1,
};
