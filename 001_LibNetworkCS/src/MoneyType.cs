
public enum MoneyType : byte
{
    Gold    = 0,
    Wood    = 1,
    Stone   = 2,
    
    /// <summary>
    /// Max is the count of money types (3), not a real type.
    /// </summary>
    Max     = 3,
}
