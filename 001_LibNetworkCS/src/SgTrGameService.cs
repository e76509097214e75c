/// <summary>
/// Service group. The base 6300 is TrGameStart plus TrGameService (3) times TrStep.
/// </summary>
public enum SgTrGameService : ushort
{
	//Payload - service
	eSgTrGameServiceCouponUseReq = 6300,
	eSgTrGameServiceCouponUseAck = 6301,

	eSgTrGameServiceAliveReq = 6302,
	eSgTrGameServiceAliveAck = 6303,
	eSgTrGameServiceNoticeNtf = 6304,

	eSgTrGameContentsSwitchReq = 6305,
	eSgTrGameContentsSwitchNtf = 6306,
	
	eSgTrGameReportBattleReplayReq = 6307,
	eSgTrGameReportBattleReplayAck = 6308,

    /// <summary>
    /// Explicit end marker. Keep it one past the highest code when extending the group.
    /// </summary>
    eSgTrGameServiceMax = 6309,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_SERVICE_BEGIN = eSgTrGameServiceCouponUseReq - 1,
	SG_TR_GAME_SERVICE_END = eSgTrGameServiceMax + 1,
}
