
/// <summary>
/// Global buff categories as byte values 0 to 3, each reached through many alias names that resolve
/// to the same number, so Growth and StructureMoney both equal Produce 0 and SkillMP equals Offence
/// 2. Max 4 is the number of categories.
/// </summary>
public enum GlobalBuffType : byte
{
    Produce		= 0,
    Growth		= Produce,
    BOOST_GATHER	= Produce,
    MoneyProduct	= Produce,
    ResourceProduction	= Produce,
    StructureMoney	= Produce,
    Deffence	= 1,
    Multi		= Deffence,
    ENHANCEMENT	= Deffence,
    DEFENCE		= Deffence,
    Defence		= Deffence,
    DEFENC_STAT	= Deffence,
    DEFFENCE_TILE_UP_HP	= Deffence,
    DefensiveUp	= Deffence,
    Offence		= 2,
    Train		= Offence,
    ACHIEVEMENT	= Offence,
    AttackPower	= Offence,
    Battle		= Offence,
    CreatureHP	= Offence,
    OffenceUnit	= Offence,
    SkillMP		= Offence,
    Reward		= 3,
    City		= Reward,
    BattleRewardMoney	= Reward,
    ResourceReward	= Reward,
    
    Max			= 4,
    /// <summary>
    /// BUILD_TIME_SHORT is 5, above Max 4, so a loop bounded by Max never reaches it.
    /// </summary>
    BUILD_TIME_SHORT	= 5,
}
