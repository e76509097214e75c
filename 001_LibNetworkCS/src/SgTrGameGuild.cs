/// <summary>
/// Guild message codes from 7600 upward, one per member by implicit increment. Most come as Req/Ack
/// pairs, but some requests are answered by an Ntf, such as ModifyInfo, JoinQResponse, MedalGift
/// and Notice, and UpdateName has an Ack and an Ntf. Max lands at 7656, and every value depends on
/// how many members come before it.
/// </summary>
public enum SgTrGameGuild : ushort
{
	eSgTrGameGuildInfoReq = 7600,
	eSgTrGameGuildInfoAck,
	eSgTrGameGuildCreateReq,
	eSgTrGameGuildCreateAck,
	eSgTrGameGuildDeleteReq,
	eSgTrGameGuildDeleteAck,
	eSgTrGameGuildRecommendReq,
	/// <summary>
	/// Recommend is not followed by a reply code, so the Search request follows at 7608.
	/// </summary>
	eSgTrGameGuildSearchReq,
	eSgTrGameGuildSearchAck,
	eSgTrGameGuildMemberListReq,
	eSgTrGameGuildMemberListAck,
	eSgTrGameGuildModifyInfoReq,
	eSgTrGameGuildModifyInfoNtf,
	eSgTrGameGuildMedalReq,
	eSgTrGameGuildMedalAck,
	eSgTrGameGuildPointReq,
	eSgTrGameGuildPointAck,
	eSgTrGameGuildLvUpNtf,
	eSgTrGameGuildUpdateNameReq,
	eSgTrGameGuildUpdateNameAck,
	eSgTrGameGuildUpdateNameNtf,
	eSgTrGameGuildJoinReq,
	eSgTrGameGuildJoinAck,
	eSgTrGameGuildJoinQListReq,
	eSgTrGameGuildJoinQListAck,
	eSgTrGameGuildJoinQResponseReq,
	eSgTrGameGuildJoinQResponseNtf,
	eSgTrGameGuildOutReq,
	eSgTrGameGuildOutAck,
	eSgTrGameGuildKickoutReq,
	eSgTrGameGuildKickoutAck,
	eSgTrGameGuildMemberInfoNtf,
	/// <summary>
	/// MemberGradeReq at 7632 is not followed by a reply, so UpgradeReq takes 7633.
	/// </summary>
	eSgTrGameGuildMemberGradeReq,
	eSgTrGameGuildUpgradeReq,
	eSgTrGameGuildUpgradeAck,
	eSgTrGameGuildHistoryAllReq,
	eSgTrGameGuildHistoryAllAck,
	eSgTrGameGuildHistoryNtf,
	eSgTrGameGuildMedalGiftReq,
	eSgTrGameGuildMedalGiftNtf,
	eSgTrGameGuildNoticeReq,
	eSgTrGameGuildNoticeNtf,
	eSgTrGameGuildNoticeEditStartReq,
	eSgTrGameGuildNoticeEditStartAck,
	eSgTrGameGuildNoticeEditCancelReq,
	eSgTrGameGuildNoticeEditCancelAck,
	eSgTrGameGuildNoticeSetReq,
	eSgTrGameGuildNoticeSetAck,
	eSgTrGameGuildBattleShareListReq,
	eSgTrGameGuildBattleShareListAck,
	eSgTrGameGuildBattleFriendlyApplyReq,
	eSgTrGameGuildBattleFriendlyApplyAck,
	eSgTrGameGuildBattleFriendlyCancelReq,
	eSgTrGameGuildBattleFriendlyCancelAck,
	eSgTrGameGuildBattleFriendlyChatInfoReq,
    eSgTrGameGuildBattleFriendlyChatInfoAck,
    eSgTrGameGuildMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_GUILD_BEGIN = eSgTrGameGuildInfoReq - 1,
	/// <summary>
	/// Max is 7656, so END is 7657 and BEGIN is 7599.
	/// </summary>
	SG_TR_GAME_GUILD_END = eSgTrGameGuildMax + 1,
};
