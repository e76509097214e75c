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
    eSgTrGameServiceMax = 6309
}
