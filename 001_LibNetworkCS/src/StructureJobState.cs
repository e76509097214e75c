/// <summary>
/// Byte states None 0, Start 1, Cancel 2 and End 3; Max is 4, their count.
/// </summary>
public enum StructureJobState : byte
{
    None,
    Start,
    Cancel,
    End,
    Max
}
