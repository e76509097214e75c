
public enum HeroRequestState : byte
{
    /// <summary>
    /// Byte values 0 to 2 follow a request's lifecycle order.
    /// </summary>
    Open = 0,
    Processing = 1,
    End = 2,
}
