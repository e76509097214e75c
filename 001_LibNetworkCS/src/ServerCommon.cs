/// <summary>
/// Counts and invalid markers shared with the server; the data classes size their arrays with them.
/// </summary>
public class ServerCommon
{
	public const byte DEFENCE_HERO_MAX = Global.g_uHeroDefenceCntMax;
	public const byte BATTLE_HISTORY_MAX_CNT = Global.g_uGuildBattleFriendlyHistoryCntMax;
	public const int FRIENDLIST_PAGE_MEMBER_CNT = Global.g_uFriendMax;
	public const byte DONATE_PC_MAX_CNT = Global.g_uWorkerDonatePcCntMax;
	public const byte GUILD_RAID_BASE_CNT = Global.g_uGuildRaidBaseCntMax;
	public const byte GUILD_REWARD_CNT = 3;
	public const int ONE_SERVICE_NOTICE_ROW_MAX = (int)LanguageType.Max;

	public const long INVALID_PC_NO = Global.g_sPcNoDef;
	public const uint INVALID_GUILD_NO = 0;
}
