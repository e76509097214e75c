
/// <summary>
/// Guild region filter stored as an int: All 0 or World 1.
/// </summary>
public enum GuildRegionType : int
{
    All     = 0,
    World   = 1,
}
