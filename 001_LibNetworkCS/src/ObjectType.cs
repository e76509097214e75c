
public enum ObjectType : byte
{
    Creature        = 0,
    Structure       = 1,
    Item            = 2,

    /// <summary>
    /// Max is the count of object types (3), not a real type.
    /// </summary>
    Max             = 3,
}
