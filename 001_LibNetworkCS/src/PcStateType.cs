
/// <summary>
/// Player state bits 1, 2 and 4, so states can be OR'd together; for example Online|UnderAttack is
/// 3.
/// </summary>
public enum PcStateType
{
    Online        = (1 << 0),
    UnderAttack  = (1 << 1),
    UnderScout  = (1 << 2),
}
