
public enum GuildbuffType : byte
{
    Produce     = 0,
    Offence     = 1,
    Defence     = 2,

    /// <summary>
    /// Max is the count of guild buff types (3), not a real type.
    /// </summary>
    Max         = 3,
}
