
public enum GuildHistoryType : byte
{
    Create		= 0,
    Join		= 1,
    Out			= 2,
    KickOut		= 3,
    GradeUp		= 4,
    GradeDown	= 5,
    RaidStart	= 6,
    RaidEnd		= 7,
    Intro		= 8,
    Emblem		= 9,
    MedalGift	= 10,
    LvUp		= 11,
    UpdateName	= 12,
    
    /// <summary>
    /// Max is the count of history entries (13), not a real entry.
    /// </summary>
    Max			= 13,
}
