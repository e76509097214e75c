
public enum PcBuffType : byte
{
    TimeReduce      = 0,
    CostReduce      = 1,
    StructureStat   = 2,
    UnitStat        = 3,
    ResourceProduct = 4,
    Reward          = 5,
	NoScout			= 6,
	Shield			= 7,

    /// <summary>
    /// Max is the count of buff types (8), not a real buff.
    /// </summary>
    Max             = 8,
}
