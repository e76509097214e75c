/// <summary>
/// Byte job kinds 0–9, each with several alias names; Max is 10, one past ChildStructureBuild at 9.
/// </summary>
public enum StructureJobType : byte
{
    None,
    UnitTrain,
    CREATURE = UnitTrain,
    TRAIN = UnitTrain,
    UnitUpgrade,
    UNIT_UPGRADE = UnitUpgrade,
    UPGRADE = UnitUpgrade,
    BuffUpgrade,
    BUFF_UPGRADE = BuffUpgrade,
    UPGRADEGBFAC = BuffUpgrade,
    Development = BuffUpgrade,
    RaceSkillUpgrade,
    RACE_SKILL = RaceSkillUpgrade,
    RESEARCH = RaceSkillUpgrade,
    Research = RaceSkillUpgrade,
    OccupationNormal,
    OccupationNew,
    OccupationUpgrade,
    HeroLvUp,
    HERO_LVUP = HeroLvUp,
    UPGRADEHERO = HeroLvUp,
    ChildStructureBuild,
    ANCIENT_TOWER_BUILD = ChildStructureBuild,
    Ancient = ChildStructureBuild,

    /// <summary>
    /// Produce is 1, while Receive and Upgrade are 8; UPGRADE is 2.
    /// </summary>
    Max,
    Produce = UnitTrain,
    Receive = HeroLvUp,
    Upgrade = HeroLvUp,     // the hero level-up push (NotificationMgr.UpdateNoticeData)
    /// <summary>
    /// Cooking, Hall and MainCamp (13–15) lie past Max.
    /// </summary>
    Cooking = 13,
    Hall = 14,
    MainCamp = 15,
}
