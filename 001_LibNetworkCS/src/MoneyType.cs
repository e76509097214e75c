
/// <summary>
/// Money kinds Gold 0, Wood 1 and Stone 2, with Max and its count aliases all 3. None 4, Cash 5 and
/// POWERECO4 6 lie outside that counted range.
/// </summary>
public enum MoneyType : byte
{
    Gold    = 0,
    Min     = Gold,
    GOLD    = Gold,
    Money   = Gold,
    Wood    = 1,
    WOOD    = Wood,
    Stone   = 2,
    STONE   = Stone,
    CRYSTAL = Stone,
    
    Max     = 3,
    Amount  = Max,
    Count   = Max,
    ENUM_NUM = Max,
    MAX     = Max,
    MaxCount = Max,
    None    = 4,
    CASH    = 5,
    Cash    = CASH,
    POWERECO4 = 6,
}
