// Shared constants of the guild war and battle screens.
public static class GlobalDefine
{
    /// <summary>PcNo of no player.</summary>
    public const long CommInvalidPcNo = 0;
    public const int MaxGuildWarMember = 30;
    public const int PcBarrackCnt = 4;
    /// <summary>Gold, wood and stone.</summary>
    public const int CommCostTypeCnt = 3;
    public const int SecToMilliSec = 1000;
    public const int AfterN2Count = 2;
    public const int GuildWarMapPackLengthPixel = 2048;
    public const int GuildWarMapPackLengthPixelHalf = GuildWarMapPackLengthPixel / 2;
    public const float RelativelyLittleSizeValue = 0.0001f;

    /// <summary>Parts of a guild emblem, as IconGuildEmblemKind.</summary>
    public enum CommonEmblem
    {
        MAX = (int)IconGuildEmblemKind.Max,
    }

    public enum CommonHero
    {
        MAX = 3,
    }

    public enum CommonStar
    {
        MAX = 3,
    }
}
