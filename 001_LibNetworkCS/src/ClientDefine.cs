/// <summary>
/// Client-side kinds that the data classes reset their byte fields to.
/// </summary>
public class ClientDefine
{
	/// <summary>
	/// Structure number that means no structure. It is a ushort, like the two-byte structure no in
	/// the layout records.
	/// </summary>
	public const ushort INVALID_STRUCTURE_NO = Global.g_uStructureNoDef;

	public enum eRace : byte { eNone = RaceType.Neutral }
	public enum eGuildJoinType : byte { PublicAccept = GuildJoinType.Auto }
	public enum eGuildMemberState : byte { Offline = 0 }
	public enum eGuildUserGrade : byte { None = 0, Member = GuildMemberGrade.Member }
	public enum eGuildHistory : byte { Join = GuildHistoryType.Join }
	public enum eGuildRank : byte { None = 0 }
	/// <summary>
	/// None borrows ResourceType.Max instead of zero, so a cleared field holds the end value of the
	/// resource types; eLanguage.None does the same with LanguageType.Max.
	/// </summary>
	public enum eResourceType : byte { None = ResourceType.Max }
	public enum eUnitState : byte { Idle = 0 }
	public enum eServicNoticeType : byte { Contents = 0 }
	public enum eLanguage : byte { None = LanguageType.Max }
	public enum eMenuPos : uint { VillageExternal_Spy = 0 }
	public enum eCouponUse : byte { Gift = 0 }
	public enum eBuyType : byte { DC = 0 }
	/// <summary>
	/// The client's system sender is the server's manager sender type.
	/// </summary>
	public enum eMailFrom : byte { eSystem = MailSenderType.Manager }
	public enum eChatKind : byte { Local = 0 }
	public enum eGrade : byte { eUser = 0 }
	public enum eWorldChatVillage : byte { eLocal = 0 }
}
