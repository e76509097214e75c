/// <summary>
/// Bit flags in a byte that combine with |, from Building 1 through Invisible 16.
/// </summary>
public enum StructureState : byte
{
    Building        = 1 << 0,
    Destroyed       = 1 << 1,
    Gathering       = 1 << 2,
    WorkerRequest   = 1 << 3,
    Invisible       = 1 << 4
}
