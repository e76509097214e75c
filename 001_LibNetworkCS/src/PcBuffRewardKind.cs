
/// <summary>
/// Reward source boosted: Battle 0, HeroRequest 1, GuildWar 2, GuildRaid 3.
/// </summary>
public enum PcBuffRewardKind : byte
{
    Battle       = 0,
    BATTLE       = Battle,
    HeroRequest  = 1,
    GuildWar     = 2,
    GuildRaid    = 3,
}
