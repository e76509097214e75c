
public enum GlobalBuffType : byte
{
    Produce		= 0,
    Deffence	= 1,
    Offence		= 2,
    Reward		= 3,
    
    /// <summary>
    /// Max is the count of buff types (4), not a real buff.
    /// </summary>
    Max			= 4,
}
