/// <summary>
/// Three byte values with many alias names: every Object alias is 0, the RaceSkill aliases are 1
/// and the UpgradeBuff aliases are 2.
/// </summary>
public enum UpgradeType : byte
{
    Object,
    Creature = Object,
    CREATURE = Object,
    UNIT = Object,
    pt_Unit = Object,
    Troop = Object,
    TroopUpgrade = Object,
    CHARACTER = Object,
    BarrackLv = Object,
    Base = Object,
    Colosseum = Object,
    RaceSkill,
    RACE_SKILL = RaceSkill,
    SKILL = RaceSkill,
    Skill = RaceSkill,
    UpgradeBuff,
    Camp = UpgradeBuff,
    BUFF = UpgradeBuff,
    GB = UpgradeBuff,
    GLOBAL_BUFF = UpgradeBuff,
    GbStructure = UpgradeBuff,
    GlobalBuff = UpgradeBuff,

    /// <summary>
    /// Max is 3, the number of distinct values, not the number of names.
    /// </summary>
    Max
}
