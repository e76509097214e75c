
/// <summary>
/// Reward box tiers, where GuildWar takes 2 and so Gold is 3.
/// </summary>
public enum RewardBoxType : byte
{
	Wood		= 0,
	Silver		= 1,
    GuildWar    = 2,
	Gold		= 3,
}
