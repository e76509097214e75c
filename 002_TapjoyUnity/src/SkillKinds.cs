// Kinds used by skills, bullets and monster AI. The values are those of the Kind/Type/ConditionType
// columns of TableSkill, TableBullet and TableObjectAI.

/// <summary>How a skill is used: a SkillParam's type, and the Type column of TableSkill.</summary>
public enum SkillType
{
    MainSkill = 0,
    AddSkill,
    ChildSkill,
    AddChildSkill,
    HeroActive,
    HeroActiveSkill,
    BattleAISkill,
    BattleStartPassive,
    CreatureDiePassive,
    HeroDiePassive,
    StructureDestroyPassive,
    AuraPassive,
    RaceSkillPassive,
}

/// <summary>What a skill does: the Kind column of TableSkill. The summon kinds run from Summon to SummonUnderling.</summary>
public enum SkillKind
{
    None = 0,
    Damage,
    Heal,
    HEAL_DEMAGE,
    CurHpDamage,
    DieDamaage,
    ChainDamage,
    Storm,
    Thunder,
    MultipleBullet,
    DarkTowerBullet,
    SpiritTowerBullet,
    FireElementBullet,
    Stun,
    RushStun,
    Knockback,
    Fear,
    Hiding,
    Dodge,
    MissProbability,
    Unbeatable,
    UnbeatableTarget,
    TauntDeffence,
    Protection,
    Reflection,
    ReflectionDamage,
    DamageIncrease,
    DamageReduction,
    SingleDamageReduction,
    WideDamageReduction,
    BloodSucking,
    DieBloodSucking,
    BloodFog,
    SoulAbsorb,
    HpChain,
    Possession,
    MoveCreature,
    AtkStat,
    ASStat,
    DefStat,
    MoveSpeedStat,
    RangeStat,
    ApplyTowerState,
    ChildSkill,
    Revival,
    REVIVAL,
    RevivalPassive,
    RevivalActive,
    RevivalActiveTarget,
    Passive_DmgBullet,
    Passive_BuffBullet,
    Passive_Trap,
    Passive_SetUpTrap,
    Passive_CreatureDie,

    Summon = 100,
    SummonSelf,
    SummonUndead,
    SummonTauntWard,
    SummonUnderling,
}

/// <summary>Condition of a monster AI row: the ConditionType column of TableObjectAI.</summary>
public enum AIConditionKind
{
    None = 0,
    BattleStart,
    SelfHP,
    TargetHP,
    AttackCount,
    DieCast,
}

/// <summary>Flight of a bullet: the Type column of TableBullet.</summary>
public enum BulletType
{
    Line = 0,
    Parabola,
    ParabolaGuided,
    Laser,
    LaserContinue,
    Return,

    /// <summary>A bullet fired continuously; the user keeps the last one.</summary>
    CONTINUE = LaserContinue,
}

/// <summary>Effects an object keeps one of each (EffectObject).</summary>
public enum FxType
{
    AI = 0,
    SkillUseRange,
}
