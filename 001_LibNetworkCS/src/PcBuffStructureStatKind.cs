
/// <summary>
/// Structure stat boosted by a buff: Damage 0 or HP 1.
/// </summary>
public enum PcBuffStructureStatKind : byte
{
    Damage  = 0,
    HP      = 1,
    VIDEODROP = HP,
}
