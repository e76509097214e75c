// Categories and kinds of the analytics indicators; each order is that of the label table of
// IndicatorMgr it indexes (s_CategoryString, s_MoneyGetUseString, s_MoneyGetUseReasonString,
// s_ParamString, s_VersusString).

public enum IndicatorType
{
    AccountLevel = 0,
    Race,
    MoneyGetCount,
    MoneyGetValue,
    MoneyUseCount,
    MoneyUseValue,
    BaseManager,
    Occupation,
    Versus,
    Defence,
    EventBattle,
    Hero,
    Guild,
    GuildWar,
    GuildRaid,
    Mission,
    CashShop,
    Funnel,
}

/// <summary>Money kinds; Gold + MoneyType gives gold, wood or stone.</summary>
public enum IMoneyGetUseKind
{
    GemPC = 0,
    GemAccount,
    Gold,
    Wood,
    Stone,
    Rune,
    BattleStone,
    Medal,
    Item,

    MoneyGold = Gold,
    Money = Gold,
    WoodGoods = Gold,
}

public enum IMoneyGetUseReasonString
{
    StructureGather = 0,
    VersusWin,
    VersusGrade,
    PerpectReward,
    OccupationWin,
    OccupationGather,
    FreeBox,
    GuildWarReward,
    GuildRaidReward,
    StructureUpgrade,
    UnitTrain,
    UnitUpgrade,
    SkillUpgrade,
    HeroBuy,
    HeroUpgrade,
    Server,
}

public enum IParamString
{
    AccountLv = 0,
    UnitLv,
    UnitUpgradeLv,
    UnitKind,
    StructureLv,
    StructureKind,
    HeroLv,
    HeroKind,
    GuildLv,
    Race,
    RaceSkillKind,
    ContentsKind,
    GetReason,
    UseReason,
    GetStar,
    BuffKind,
    OccupationCount,
    OccupationResource,
    RaidKind,
    MissionKind,
    AchieveKind,
    LoginPath,
    TrophiesCount,
}

public enum VersusIndex
{
    Play = 0,
    Win,
    TrophiesNum,
    ChangeCount,
    PerfectReward,
}
