/// <summary>
/// None is 0. Max is 10, the count including None.
/// </summary>
public enum StructureJobType : byte
{
    None,
    UnitTrain,
    UnitUpgrade,
    BuffUpgrade,
    RaceSkillUpgrade,
    OccupationNormal,
    OccupationNew,
    OccupationUpgrade,
    HeroLvUp,
    ChildStructureBuild,

    Max
}
