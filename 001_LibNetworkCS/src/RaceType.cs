
/// <summary>
/// Race codes 0 to 3, each with many aliases, while Max, MaxRace and RACE_ALL are 4. RACE_NONE also
/// equals Max 4 rather than Neutral 0, so RACE_NONE and None compare unequal.
/// </summary>
public enum RaceType : byte
{
    Neutral = 0,
    NONE    = Neutral,
    None    = Neutral,
    RACE_NONE = Max,
    Human   = 1,
    HUMAN   = Human,
    RACE_HUMAN = Human,
    HUNTERS = Human,
    Elf     = 2,
    Dra     = Elf,
    HolyLand = Elf,
    EVOLVERS = Elf,
    Undead  = 3,
    Undeat  = Undead,
    RACE_DEVASTATOR = Undead,
    UNITES  = Undead,
    Ancient = Undead,
    Lost    = Undead,
    Dark    = Undead,
    pt_insect = Undead,
    CYCLOP  = Undead,
    PlayerDevil = Undead,
    
    Max     = 4,
    MaxRace = Max,
    RACE_ALL = Max,
}
