/// <summary>
/// Guild war message codes numbered from 8300 by implicit increments, ending at Max 8346. Alongside
/// the Req/Ack pairs are ToSvr requests without a following reply, for example RewardToSvrReq 8340
/// and StatsUpdateToSvrReq 8345, and notifications such as UnitSupportNtf and RewardInfoNtf.
/// Reordering or inserting members changes every later code.
/// </summary>
public enum SgTrGameGuildWar : ushort
{
	eSgTrGameGuildWarStateReq = 8300,
	eSgTrGameGuildWarStateNtf,
	/// <summary>
	/// StateUpdateToSvrReq is 8302 and is not followed by an Ack.
	/// </summary>
	eSgTrGameGuildWarStateUpdateToSvrReq,
	eSgTrGameGuildWarParticipateChangeReq,
	eSgTrGameGuildWarParticipateChangeAck,
	eSgTrGameGuildWarApplyReq,
	eSgTrGameGuildWarApplyAck,
	eSgTrGameGuildWarApplyCancelReq,
	eSgTrGameGuildWarApplyCancelAck,
	/// <summary>
	/// MatchedToSvrReq at 8309 stands alone, and FieldInfoReq follows at 8310.
	/// </summary>
	eSgTrGameGuildWarMatchedToSvrReq,
	eSgTrGameGuildWarFieldInfoReq,
	eSgTrGameGuildWarFieldInfoAck,
	eSgTrGameGuildWarReadyOurMemberReq,
	eSgTrGameGuildWarReadyOurMemberAck,
	eSgTrGameGuildWarReadyEnemyMemberReq,
	eSgTrGameGuildWarReadyEnemyMemberAck,
	eSgTrGameGuildWarProgressOurMemberReq,
	eSgTrGameGuildWarProgressOurMemberAck,
	eSgTrGameGuildWarProgressEmemyMemberReq,
	eSgTrGameGuildWarProgressEmemyMemberAck,
	eSgTrGameGuildWarUnitSupportInfoReq,
	eSgTrGameGuildWarUnitSupportInfoAck,
	eSgTrGameGuildWarUnitSupportReq,
	eSgTrGameGuildWarUnitSupportAck,
	eSgTrGameGuildWarUnitSupportNtf,
	eSgTrGameGuildWarUnitSupportToSvrReq,
	eSgTrGameGuildWarUnitRemoveReq,
	eSgTrGameGuildWarUnitRemoveAck,
	eSgTrGameGuildWarSituationReq,
	eSgTrGameGuildWarSituationAck,
	eSgTrGameGuildWarHistoryReq,
	eSgTrGameGuildWarHistoryAck,
	eSgTrGameGuildWarBattleHistoryReq,
	eSgTrGameGuildWarBattleHistoryAck,
	eSgTrGameGuildWarResultReq,
	eSgTrGameGuildWarResultAck,
	eSgTrGameGuildWarWinRewardInfoReq,
	eSgTrGameGuildWarWinRewardInfoAck,
	eSgTrGameGuildWarBattleUnderAttackNtf,
	eSgTrGameGuildWarBattleUnderAttackToSvrReq,
	eSgTrGameGuildWarRewardToSvrReq,
	eSgTrGameGuildWarRewardInfoReq,
	eSgTrGameGuildWarRewardInfoNtf,
	eSgTrGameGuildWarRewardReceiveReq,
	eSgTrGameGuildWarRewardReceiveAck,
	eSgTrGameGuildWarStatsUpdateToSvrReq,
    /// <summary>
    /// Max resolves to 8346.
    /// </summary>
    eSgTrGameGuildWarMax,
};
