/// <summary>
/// Monitor and manager codes. The base 5300 is TrServer (5000) plus TrServerMonitor (3) times
/// TrStep.
/// </summary>
public enum SgTrManager : ushort
{
	eSgTrManager = 5300,

	/// <summary>
	/// Req : 모니터 접근
	/// </summary>
	eSgTrMonitorLoginReq = 5301,
	/// <summary>
	/// Every member from here is numbered implicitly from 5301. Inserting a member shifts all later
	/// codes, and the enum has no end marker to bound the range.
	/// </summary>
	eSgTrMonitorLoginAck,

	/// <summary>
	/// Req : 모니터 - 서버리스트 요청
	/// </summary>
	eSgTrServerListReq,
	/// <summary>
	/// Ack : 모니터 - 서버리스트
	/// </summary>
	eSgTrServerListAck,

	/// <summary>
	/// Req : 모니터 - 서버체크
	/// </summary>
	eSgTrServerCheckReq,
	/// <summary>
	/// Ack : 모니터 - 서버체크
	/// </summary>
	eSgTrServerCheckAck,

	/// <summary>
	/// Ntf : 서버정보
	/// </summary>
	eSgTrServerOptionNtf,

	/// <summary>
	/// Req : 서버 주문
	/// </summary>
	eSgTrServerNoticeReq,
	/// <summary>
	/// Ack : 서버 주문
	/// </summary>
	eSgTrServerNoticeAck,

	/// <summary>
	/// Ntf : 서버 에러 모니터에 통보
	/// </summary>
	eSgTrServerErrorNtf,

	/// <summary>
	/// Req : 서비스체크
	/// </summary>
	eSgTrServiceCheckReq,
	/// <summary>
	/// Ack : 서비스체크
	/// </summary>
	eSgTrServiceCheckAck,
	/// <summary>
	/// Req : 서비스시작
	/// </summary>
	eSgTrServiceStartReq,
	/// <summary>
	/// Ack : 서비스시작
	/// </summary>
	eSgTrServiceStartAck,
	/// <summary>
	/// Req : 서비스종료
	/// </summary>
	eSgTrServiceStopReq,
	/// <summary>
	/// Ack : 서비스종료
	/// </summary>
	eSgTrServiceStopAck,
	/// <summary>
	/// Req : 시작머신전환
	/// </summary>
	eSgTrServiceMachineReq,
	/// <summary>
	/// Ack : 시작머신전환
	/// </summary>
	eSgTrServiceMachineAck,
	/// <summary>
	/// Req : 버전 업데이트
	/// </summary>
	eSgTrServiceUpdateReq,
	/// <summary>
	/// Ack : 버전 업데이트
	/// </summary>
	eSgTrServiceUpdateAck
}
