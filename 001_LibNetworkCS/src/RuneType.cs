
public enum RuneType : byte
{
    Fire    = 0,
    Water   = 1,
    Wind    = 2,
    Earth   = 3,
    Light   = 4,

    /// <summary>
    /// Max is the count of rune types (5), not a real rune.
    /// </summary>
    Max     = 5,
}
