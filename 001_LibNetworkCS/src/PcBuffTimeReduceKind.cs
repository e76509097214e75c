
/// <summary>
/// Time reduction target action: Upgrade 0 or Create 1.
/// </summary>
public enum PcBuffTimeReduceKind : byte
{
    Upgrade = 0,
    Create  = 1,
}
