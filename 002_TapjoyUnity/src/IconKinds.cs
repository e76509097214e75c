// Kinds of the icons the IconMgr draws; the member names are also the sprite names ("Icon_<name>").

/// <summary>
/// Resource icons. GemPC..ExpMeat follow the slots of TableMgr.ConvertRewardDataToInt64Array
/// (cash, -, gold, wood, stone, five runes, battle stone, exp), so Gold + money index and
/// Rune + rune index pick the icon of that money or rune. Kinds past MAX have no reward slot.
/// </summary>
public enum IconResourceKind
{
    GemPC = 0,
    GemAccount = 1,
    Gold = 2,
    Wood = 3,
    Stone = 4,
    RuneFire = 5,
    RuneWater = 6,
    RuneWind = 7,
    RuneDark = 8,
    RuneLight = 9,
    BattleStone = 10,
    Exp = 11,
    ExpMeat = 12,

    MAX = 13,

    Trophy = 14,
    Medal = 15,
    Worker = 16,
    AffectTime = 17,
    SageStone = 20,
    RunestoneRed = 30,

    /// <summary>No icon.</summary>
    Max = 40,

    /// <summary>First rune, for Rune + rune index.</summary>
    Rune = RuneFire,
    RuneGold = RuneFire,
}

/// <summary>Stat icons; several kinds share one sprite (IconMgr.GetRelativeStat).</summary>
public enum IconStatKind
{
    None = 0,
    Empty,
    HP,
    Attack,
    AS,
    Speed,
    Range,
    HitRange,
    Level,
    Exp,
    Capacity,
    AffectTime,
    Heal,
    DPS,
    HealDPS,
    AttackTotal,
    Attack_Per,
    Attack_Type,
    Attack_Buff,
    Attack_DeBuff,
    AS_Buff,
    AS_DeBuff,
    Speed_Buff,
    Speed_DeBuff,
    Range_Buff,
    Range_DeBuff,
    AttackByCount,
    AddDamageBySec,
    AbsorbHeal,
    BloodSucking,
    ParalysisTime,
    TrainingTime,
    TrainingGold,
    FindTime,
    SummonCount,
    SummonLevel,
    BugSummonCount,
    HPDecrease_Second,
    SuicideDamage,
    SoulAddDamage,
    SkillMana,
    FireCount,
    DropDamage,
    DamageIncrease,
    DamageReduction,
    DamageReflex,
    ProtectionHP,
    Protect,
    Vault,
    ReviveHP,
    Produce_Capacity,
    Produce_Output_Per_Hour,
    Store_Capacity,
    Guild_Capacity,
    HeroCapacity,
    AncientTowerCapacity,
    AncientTowerRetentionTime,
    Builder,
}

/// <summary>Parts of a guild emblem; the order is that of the emblem editor's selectors.</summary>
public enum IconGuildEmblemKind
{
    Border = 0,
    Background,
    Sigil,
    SigilColor,
    NationFlag,

    Max,

    /// <summary>First part, for loops over all parts.</summary>
    BG = Border,
}

/// <summary>How a resource icon flies to its counter; the values index IconEffectUI's actions.</summary>
public enum IconEffectMoveStyle
{
    Curve = 0,
    TwoStep,
    Fountain,

    Max,
}
