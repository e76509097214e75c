
public enum GlobalBuffDeffenceKind : byte
{
    HP				= 0,
    Damage			= 1,
    
    /// <summary>
    /// Max counts the kinds (2), so it can size arrays indexed by this enum.
    /// </summary>
    Max				= 2,
}
