/// <summary>
/// Guild raid message codes from 8400 to Max 8428, in implicit steps of one. Besides the Req/Ack
/// pairs there are ToSvr codes, StateToSvr 8402 and BattleUnderAttackToSvr 8407, each placed right
/// after its Ntf.
/// </summary>
public enum SgTrGameGuildRaid : ushort
{
	eSgTrGameGuildRaidStateReq = 8400,
	eSgTrGameGuildRaidStateNtf,
	eSgTrGameGuildRaidStateToSvr,
	eSgTrGameGuildRaidFieldReq,
	eSgTrGameGuildRaidFieldAck,
	/// <summary>
	/// StartReq at 8405 is not followed by an Ack, so the under-attack notice follows at 8406.
	/// </summary>
	eSgTrGameGuildRaidStartReq,
	eSgTrGameGuildRaidBattleUnderAttackNtf,
	eSgTrGameGuildRaidBattleUnderAttackToSvr,
	eSgTrGameGuildRaidMemoInfoReq,
	eSgTrGameGuildRaidMemoInfoAck,
	eSgTrGameGuildRaidMemoModifyReq,
	eSgTrGameGuildRaidMemoModifyAck,
	eSgTrGameGuildRaidHistoryReq,
	eSgTrGameGuildRaidHistoryAck,
	eSgTrGameGuildRaidBattleHistoryReq,
	eSgTrGameGuildRaidBattleHistoryAck,
	eSgTrGameGuildRaidRewardInfoReq,
	eSgTrGameGuildRaidRewardInfoAck,
	eSgTrGameGuildRaidRewardReceiveReq,
	eSgTrGameGuildRaidRewardReceiveAck,
	eSgTrGameGuildRaidRecordReq,
	eSgTrGameGuildRaidRecordAck,
	eSgTrGameGuildRaidStatsReq,
	eSgTrGameGuildRaidStatsAck,
	eSgTrGameGuildRaidMarkingSetReq,
	eSgTrGameGuildRaidMarkingSetAck,
	eSgTrGameGuildRaidMarkingGetReq,
    eSgTrGameGuildRaidMarkingGetAck,
    eSgTrGameGuildRaidMax,
};
