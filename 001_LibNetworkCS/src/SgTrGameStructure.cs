/// <summary>
/// Structure message codes 6800–6848 stored as ushort, mostly request/acknowledge pairs, plus a few
/// request/notify pairs and standalone notifications.
/// </summary>
public enum SgTrGameStructure : ushort
{
	//Structure
	eSgTrGameStructureInfoReq = 6800,
	eSgTrGameStructureInfoAck = 6801,

	eSgTrGameStructureListInfoReq = 6802,
	eSgTrGameStructureListInfoAck = 6803,

	//건설
	eSgTrGameStructureBuildStartReq = 6804,
	eSgTrGameStructureBuildStartAck = 6805,

	//업그레이드
	eSgTrGameStructureUpgradeReq = 6806,
	eSgTrGameStructureUpgradeAck = 6807,

	//건설완료
	eSgTrGameStructureBuildEndReq = 6808,
	eSgTrGameStructureBuildEndAck = 6809,

	//건설취소
	eSgTrGameStructureBuildCancelReq = 6810,
	eSgTrGameStructureBuildCancelAck = 6811,

	//파괴
	eSgTrGameStructureDestoryReq = 6812,
	eSgTrGameStructureDestoryAck = 6813,

	//이동
	eSgTrGameStructureMoveReq = 6814,
	eSgTrGameStructureMoveAck = 6815,

	//작업
	eSgTrGameStructureJobUpdateReq = 6816,
	eSgTrGameStructureJobUpdateAck = 6817,
	/// <summary>
	/// JobReq is answered by a notification (6819), not an acknowledge, unlike JobUpdateReq with
	/// its 6816/6817 pair.
	/// </summary>
	eSgTrGameStructureJobReq = 6818,
	eSgTrGameStructureJobNtf = 6819,

	//보관
	eSgTrGameStructureStorageReq = 6820,
	eSgTrGameStructureStorageNtf = 6821,

	//수금
	eSgTrGameStructureGatherMoneyReq = 6822,
	eSgTrGameStructureGatherMoneyAck = 6823,

    //레이아웃
    eSgTrGameStructureLayoutInfoReq = 6824,
    eSgTrGameStructureLayoutInfoAck = 6825,
    eSgTrGameStructureLayoutSelectReq = 6826,
    eSgTrGameStructureLayoutSelectAck = 6827,
    eSgTrGameStructureLayoutSaveReq = 6828,
    eSgTrGameStructureLayoutSaveAck = 6829,
    eSgTrGameStructureLayoutCopyReq = 6830,
    eSgTrGameStructureLayoutCopyAck = 6831,


    /// <summary>
    /// The notifications at 6832 and 6833 have no matching request code.
    /// </summary>
    eSgTrGameStructureWorkerInfoNtf = 6832,
	eSgTrGameStructureAddNtf = 6833,

	// 길드 기부
	eSgTrGameStructureGuildUnitInfoNtf	= 6834,
	eSgTrGameStructureGuildUnitInfoAllReq	= 6835,
	eSgTrGameStructureGuildUnitInfoAllAck	= 6836,
	eSgTrGameStructureGuildUnitRequestReq	= 6837,
	eSgTrGameStructureGuildUnitRequestNtf	= 6838,
	eSgTrGameStructureGuildUnitDonateReq	= 6839,
	eSgTrGameStructureGuildUnitDonateNtf	= 6840,
	eSgTrGameStructureGuildUnitRemoveReq	= 6841,
	eSgTrGameStructureGuildUnitRemoveAck	= 6842,

	//길드 버프
	eSgTrGameStructureGuildBuffInfoReq	= 6843,
	eSgTrGameStructureGuildBuffInfoAck	= 6844,
	/// <summary>
	/// The buff buy and delete requests have no reply code in this enum.
	/// </summary>
	eSgTrGameStructureGuildBuffBuyReq	= 6845,
	eSgTrGameStructureGuildBuffDeleteReq	= 6846,

    eSgTrGameStructureSwapReq = 6847,
    eSgTrGameStructureSwapAck = 6848,
    /// <summary>
    /// Max takes 6849 implicitly from the preceding 6848, so a code inserted before it also moves
    /// Max and END.
    /// </summary>
    eSgTrGameStructureMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_STRUCTURE_BEGIN = eSgTrGameStructureInfoReq - 1,
	/// <summary>
	/// END = 6849 + 1 = 6850; BEGIN is 6799, so 6800 through 6849 lie strictly between them.
	/// </summary>
	SG_TR_GAME_STRUCTURE_END = eSgTrGameStructureMax + 1,
}
