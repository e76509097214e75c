/// <summary>
/// Fixed string field widths, in characters, of the requests NetworkMgr writes (2 bytes each).
/// </summary>
public class Define
{
	public const int PC_NAME_LEN_MAX = Global.g_uNameBuffer;
	public const int SNS_ID_LEN_MAX = Global.g_uSNSIDBuffer;
	public const int SNS_TOKEN_LEN_MAX = Global.g_uTokenBuffer;
	public const int COUPON_CODE_LEN_MAX = Global.g_uCouponCodeBuffer;
	public const int MAIL_EXTRAL_LEN_MAX = Global.g_uMailContextBuffer;
	public const int BATTLE_HACK_REPORT_REASON_LEN_MAX = Global.g_uReportReason;
	public const int GUILD_NM_LEN_MAX = Global.g_uGuildNmBuffer;
	public const int GUILD_INTRO_LEN_MAX = Global.g_uGuildIntroBuffer;
	public const int GUILD_NOTICE_LEN_MAX = Global.g_uGuildNoticeBuffer;
	public const int GUILD_RAID_MEMO_MSG_MAX = Global.g_uGuildRaidMemoMsgLength;
	public const int GUILD_UNIT_REQUEST_MSG_MAX = Global.g_uDonateUnitMsgBuffer;

	// Root object index the game's effects are parented to (the effect root of ResourceMgr.Type).
	public enum RootType
	{
		BATTLE = 4,
	}

	// Reward slot index of a hero request: the normal rewards come first, the great one after them.
	public enum RewardIndex
	{
		GreatSuccess = Global.g_uHeroRequestNormalRewardCnt,
	}
}
