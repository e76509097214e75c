
public enum RaceType : byte
{
    Neutral = 0,
    Human   = 1,
    Elf     = 2,
    Undead  = 3,
    
    /// <summary>
    /// Max is the count of races (4), not a real race.
    /// </summary>
    Max     = 4,
}
