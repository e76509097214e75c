/// <summary>
/// Two byte values, Structure 0 and Unit 1, with no count member.
/// </summary>
public enum ShopProductReduceTimeKind : byte
{
    Structure,
    Unit,
}
