
/// <summary>
/// Guild buff categories Produce 0, Offence 1 and Defence 2, with Max 3 as the count; every other
/// name is an alias for one of these. CreatureHP resolves to Offence 1 while CREATUREHP resolves to
/// Defence 2, so the two spellings compare unequal.
/// </summary>
public enum GuildbuffType : byte
{
    Produce     = 0,
    Resource    = Produce,
    MoneyProductionPercent = Produce,
    ProductionMoney = Produce,
    Offence     = 1,
    Creature    = Offence,
    CREATUREATTACK = Offence,
    BuildingHqTroops = Offence,
    CreatureHP  = Offence,
    PCHpAddPercent = Offence,
    Defence     = 2,
    Structure   = Defence,
    CREATUREHP  = Defence,
    BonusOwnDeffenser = Defence,
    DEFLEN_STAT = Defence,
    GB_DPS      = Defence,
    KingdomDefenceBuff = Defence,
    STRUCTURE_HP = Defence,

    Max         = 3,
}
