
/// <summary>
/// Guild history event codes 0 to 12 as bytes, where the GUILD_ names alias the shorter ones. Max
/// 13 is one past the last code, UpdateName 12.
/// </summary>
public enum GuildHistoryType : byte
{
    Create		= 0,
    GUILD_CREATE	= Create,
    Join		= 1,
    GUILD_JOIN	= Join,
    Out			= 2,
    KickOut		= 3,
    GUILD_CHANGE_KICK	= KickOut,
    GradeUp		= 4,
    GUILD_CHANGE_GRADE	= GradeUp,
    GradeDown	= 5,
    RaidStart	= 6,
    GUILD_RAID_START	= RaidStart,
    RaidEnd		= 7,
    GUILD_RAID_END	= RaidEnd,
    Intro		= 8,
    Emblem		= 9,
    MedalGift	= 10,
    GUILD_DONATION_MEDAL	= MedalGift,
    LvUp		= 11,
    UpdateName	= 12,
    
    Max			= 13,
}
