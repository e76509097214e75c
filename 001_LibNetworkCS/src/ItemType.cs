
/// <summary>
/// Item type: Use 0 or Event 1, with Max 2 as the count.
/// </summary>
public enum ItemType : byte
{
    Use = 0,
    Event = 1,

    Max = 2,
}
