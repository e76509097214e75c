/// <summary>
/// Codes for the character (Pc) message group. The base 6500 is TrGameStart (6000) plus TrGamePc
/// (5) times TrStep (100). Members after the first take implicit consecutive values, so the wire
/// code of every later member depends on its position.
/// </summary>
public enum SgTrGamePc : ushort
{
    /// <summary>
    /// Req : PcPk::PcList 보낸이 VtStructPcList
    /// </summary>
    eSgTrGamePcListReq = 6500,
    /// <summary>
    /// Ack : PcPk::PcList 보낸이 VtStructPcList + bResult
    /// </summary>
    eSgTrGamePcListAck,
    /// <summary>
    /// Req : PcPk::PcInfo 보낸이 VtStructPcTotalInfo
    /// </summary>
    eSgTrGamePcTotalInfoReq,
    /// <summary>
    /// Ack : PcPk::PcInfo 보낸이 VtStructPcTotalInfo
    /// </summary>
    eSgTrGamePcTotalInfoAck,
    /// <summary>
    /// Req : PcPk::PcCreate 보낸이 VtStructPcCreateInfo
    /// </summary>
    eSgTrGamePcCreateReq,
    /// <summary>
    /// Ack : PcPk::PcCreate 보낸이 VtStructPcCreateInfo + bResult
    /// </summary>
    eSgTrGamePcCreateAck,
    /// <summary>
    /// Req : PcPk::PcDelete 보낸이 VtStructPcDeleteInfo
    /// </summary>
    eSgTrGamePcDeleteReq,
    /// <summary>
    /// Ack : PcPk::PcDelete 보낸이 VtStructPcDeleteInfo + bResult
    /// </summary>
    eSgTrGamePcDeleteAck,
    /// <summary>
    /// Req : PcPk::PcName 보낸이 VtStructPcSetName
    /// </summary>
    eSgTrGamePcNameSetReq,
    /// <summary>
    /// Ack : PcPk::PcName 보낸이 VtStructPcSetName + bResult
    /// </summary>
    eSgTrGamePcNameSetAck,
    /// <summary>
    /// Ntf : PcPk::PcExp broadcast 보낸이 VtStructPcUpdateExp
    /// </summary>
    eSgTrGamePcExpNtf,
    /// <summary>
    /// Ntf : PcPk::PcLevelUp broadcast 보낸이 VtStructPcUpdateLevel
    /// </summary>
    eSgTrGamePcLevelUpNtf,
    /// <summary>
    /// Ntf : PcPk::PcUpgrade 보낸이 VtStructPcUpgrade
    /// </summary>
    eSgTrGamePcUpgradeNtf,
    /// <summary>
    /// Ntf : PcPk::PcUpgrade 보낸이 VtStructPcUpgradeList
    /// </summary>
    eSgTrGamePcUpgradeListNtf,
    /// <summary>
    /// Req : PcPk::PcMoney 보낸이 VtStructPcMoney
    /// </summary>
    eSgTrGamePcMoneyReq,
    /// <summary>
    /// Ntf : PcPk::PcMoney 보낸이 VtStructPcMoney
    /// </summary>
    eSgTrGamePcMoneyNtf,
    /// <summary>
    /// Ntf : PcPk::PcParam 보낸이 VtStructPcParam
    /// </summary>
    eSgTrGamePcTrophyNtf,
    /// <summary>
    /// Req : PcPk::PcRank 보낸이 VtStructPcUpdateTrophyRank
    /// </summary>
    eSgTrGamePcRankReq,
    /// <summary>
    /// Ntf : PcPk::PcParam 보낸이 VtStructPcParam + Rank
    /// </summary>
    eSgTrGamePcRankNtf,
    /// <summary>
    /// Req : PcPk::PcRune 보낸이 VtStructPcRune
    /// </summary>
    eSgTrGamePcRuneReq,
    /// <summary>
    /// Ack : PcPk::PcRune 보낸이 VtStructPcRune
    /// </summary>
    eSgTrGamePcRuneAck,
    /// <summary>
    /// Req : PcPk::PcRankReward 보낸이 VtStructPcRankReward
    /// </summary>
    eSgTrGamePcRankRewardReq,
    /// <summary>
    /// Ack : PcPk::PcRankReward 보낸이 Byte VtStructPcRankReward + VtStructPcRankRewardInfo
    /// </summary>
    eSgTrGamePcRankRewardAck,
    /// <summary>
    /// Ntf : PcPk::PcBattleStone 보낸이 VtStructPcBattleStone
    /// </summary>
    eSgTrGamePcBattleStoneNtf,
    /// <summary>
    /// Req : PcPk::Attendance 보낸이 U16 Day + U32 구매핵심상품ID
    /// </summary>
    eSgTrGamePcAttendanceReq,
    /// <summary>
    /// Ack : PcPk::Attendance 보낸이 VtStructRewardInfo+Id+bResult
    /// </summary>
    eSgTrGamePcAttendanceAck,
    /// <summary>
    /// Req : PcPk::RewardExist 보낸이 None
    /// </summary>
    eSgTrGamePcRewardExistReq,
    /// <summary>
    /// Ntf : PcPk::RewardExist 보낸이 Byte bExist
    /// </summary>
    eSgTrGamePcRewardExistNtf,
    /// <summary>
    /// Req : PcPk::LeagueInfos 보낸이 Byte List<LeagueLevel> 쿼드리거 서버용
    /// </summary>
    eSgTrGamePcLeagueInfoReq,
    /// <summary>
    /// Ack : PcPk::LeagueInfos 보낸이 List<PcLeagueInfo>
    /// </summary>
    eSgTrGamePcLeagueInfoAck,
    /// <summary>
    /// Req : PcPk::PcRankRewardInfo 보낸이 None
    /// </summary>
    eSgTrGamePcRankRewardInfoReq,
    /// <summary>
    /// Ack : PcPk::PcRankReward 보낸이 Byte VtStructPcRankReward + VtStructPcRankRewardInfo
    /// </summary>
    eSgTrGamePcRankRewardInfoAck,
    /// <summary>
    /// Req : PcPk::PcOccupationReward 보낸이 Byte Occupation + Byte Level
    /// </summary>
    eSgTrGamePcOccupationRewardInfoReq,
    /// <summary>
    /// Ack : PcPk::PcOccupationReward 보낸이 VtStructRewardItem
    /// </summary>
    eSgTrGamePcOccupationRewardInfoAck,
    /// <summary>
    /// Ntf : PcPk::PcUpdateName 보낸이 VtUdStrPcName
    /// </summary>
    eSgTrGamePcUpdateNameNtf,
    /// <summary>
    /// Req : PcPk::PcBuffs 보낸이 VtUdPcBuffInfo optional VtUdPcHeroBuffInfo
    /// </summary>
    eSgTrGamePcBuffListReq,
    /// <summary>
    /// Ack : PcPk::PcBuffs 보낸이 VtUdPcBuffInfo optional VtUdPcHeroBuffInfo
    /// </summary>
    eSgTrGamePcBuffListAck,
    /// <summary>
    /// Ack : PcPk::PcBuffStart 보낸이 VtStructPcBuff optional HeroId
    /// </summary>
    eSgTrGamePcBuffStartNtf,
    /// <summary>
    /// Req : PcPk::PcBuffDeleteReq VtStructPcBuffInfoKey
    /// </summary>
    eSgTrGamePcBuffDeleteReq,
    /// <summary>
    /// Ntf : PcPk::PcBuffDeleteNtf VtStructPcBuffInfoKeys
    /// </summary>
    eSgTrGamePcBuffDeleteNtf,
    /// <summary>
    /// Req : PcPk::AttendaceEventInfo 보낸이 Byte bInit
    /// </summary>
    eSgTrGamePcAttendanceEventInfoReq,
    /// <summary>
    /// Ack : PcPk::AttendaceEventInfo 보낸이 VtStructAttendaceEventInfo
    /// </summary>
    eSgTrGamePcAttendanceEventInfoAck,
    /// <summary>
    /// Req : PcPk::AttendaceEventRewardReq 보낸이 VtStructAttendaceEventInfo
    /// </summary>
    eSgTrGamePcAttendanceEventRewardReq,
    /// <summary>
    /// Ack : PcPk::AttendaceEventRewardAck 보낸이 VtStructAttendaceEventInfo Datas, bResult
    /// </summary>
    eSgTrGamePcAttendanceEventRewardAck,
    /// <summary>
    /// Req : PcPk::PcLogOut 보낸이 None
    /// </summary>
    eSgTrGamePcLogOutReq,
    /// <summary>
    /// Ack : PcPk::PcLogOut 보낸이 Byte bResult
    /// </summary>
    eSgTrGamePcLogOutAck,
    /// <summary>
    /// Req : PcPk::PcSeasonInfo 보낸이 Byte nType 1:복귀보상포함
    /// </summary>
    eSgTrGamePcSeasonInfoReq,
    /// <summary>
    /// Ack : PcPk::PcSeasonInfo 보낸이 Byte result, VtPcSeasonInfoWeekly, VtPcSeasonInfoBestLeague
    /// </summary>
    eSgTrGamePcSeasonInfoAck,
    /// <summary>
    /// Req : PcPk::PcAncientItem 보낸이 νdecomo::ou32 sp,νdecomo::ou8 id, νdecomo::ou16 level
    /// </summary>
    eSgTrGamePcAncientItemReq,
    /// <summary>
    /// Ntf : PcPk::PcAncientItem 보낸이 νdecomo::ou32 sp, νdecomo::ou8 id, νdecomo::ou16 level
    /// </summary>
    eSgTrGamePcAncientItemNtf,
    /// <summary>
    /// One past the last code, currently 6550 (50 codes after 6500). It must stay below 6600, where
    /// the next group's 100-code block starts.
    /// </summary>
    eSgTrGamePcMax,

    // Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
    SG_TR_GAME_PC_BEGIN = eSgTrGamePcListReq - 1,
    SG_TR_GAME_PC_END = eSgTrGamePcMax + 1,
}
