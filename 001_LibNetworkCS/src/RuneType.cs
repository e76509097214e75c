
/// <summary>
/// Rune elements from Fire 0 to Light 4, with Max and its aliases at 5. NORMAL, BloodRune and FIRE
/// all equal Fire 0.
/// </summary>
public enum RuneType : byte
{
    Fire    = 0,
    FIRE    = Fire,
    BloodRune = Fire,
    Water   = 1,
    WATER   = Water,
    Wind    = 2,
    WIND    = Wind,
    Earth   = 3,
    DARK    = Earth,
    Light   = 4,
    LIGHT   = Light,

    Max     = 5,
    Amount  = Max,
    MAX     = Max,
    MaxCount = Max,
    NORMAL  = Fire,
}
