// Kinds and flags of objects, structures, skills and AI that the world scripts compare with table
// columns (Type, Kind, Property, Option, UseType/AffectType bits) and with the server's values.

/// <summary>TableObject.Type.</summary>
public enum eObjectType
{
    CREATURE = 0,
    STRUCTURE = 1,
}

/// <summary>TableObject.Kind values some scripts name this way (StructureKind / CreatureKind).</summary>
public enum eObjectKind
{
    RESOURCE = (int)StructureKind.Produce,
    Unique = (int)CreatureKind.UniqueMonster,
}

/// <summary>Structure kinds by function (TableObject.Kind).</summary>
public enum eFunction
{
    RESOURCE = (int)StructureKind.Produce,
}

/// <summary>TableObject.Property of a production structure: the money it makes (gold 0, wood 1, stone 2).</summary>
public enum EResourceProperty
{
    GOLD = 0,
    WOOD = 1,
    STONE = 2,
}

public enum ePropertyCreateResource
{
    Wood = (int)EResourceProperty.WOOD,
    Stone = (int)EResourceProperty.STONE,
}

/// <summary>Bits of TableObject.Option of a structure.</summary>
public enum STRUCTURE_OPTION : uint
{
    OPTION_UNMOVEABLE = 0x01,
    OPTION_FIXED_GRID = 0x02,
    OPTION_NONETARGETING = 0x04,
    OPTION_UNBEATABLE = 0x08,
    OPTION_HIDE_ON_BATTLE = 0x10,
    OPTION_WALKABLE = 0x40,
}

/// <summary>Bits of TableObject.Option of walls, gates and quick-cash structures.</summary>
public enum EFunctionItemFlag
{
    HardWall = 0x01,
    QuickCash = 0x02,
    VertiWall = 0x04,
    HoriWall = 0x08,
    FirstObj = 0x20,
}

/// <summary>Bits of StructureInfo._StateFlag.</summary>
public enum StructureFlagType
{
    Construction = 0x01,
    Removed = 0x02,
}

/// <summary>What a structure job update asks the server to do.</summary>
public enum JobType
{
    Job_Finish_End = (int)StructureJobState.End,
    Job_Finish_Cancel = (int)StructureJobState.Cancel,
    ArrangeStructure = (int)StructureJobType.ChildStructureBuild,   // the lab's job: an ancient tower made
    Expedition = 4,
    GlobalBuff = 5,
}

/// <summary>How the server ended a structure job.</summary>
public enum StructureJobResult
{
    End = 0,
    Cancel = 1,
}

/// <summary>FSM states a camp creature may be in while it follows (FSMState.StateTable ids).</summary>
public enum FSMStateType
{
    CreatureFollow = FSMState.StateTable.ST_FOLLOW,
    CreatureAttakAndFollow = FSMState.StateTable.ST_ATTACK,
}

/// <summary>TableObjectAI.Type: how a monster's AI attacks.</summary>
public enum AttackAIType
{
    Normal = 0,
    Buffer,
    DeBuffer,
    Healer,
    RandAttack,
    ContinuousAttack,
    Defence,            // stands guard: a move skill does not move it
    Ward,
}

/// <summary>TableObjectAI.TargetKind: whom an AI skill is aimed at.</summary>
public enum AITargetKind
{
    Current = 0,
    Nearest,
    RandomTarget,
    RandomPos,
    Populated,
    Protection,
    Hp,
    Buff,
    DeBuff,
    Revive,
    Self,
}

/// <summary>Bits of TableSkill.UseType: what a skill can be used on (bit 0 is never set).</summary>
public enum SkillTargetType
{
    Building = 1,
    Defence,
    Mine,
    Creature,
    HeroCreature,
    AllStructure,
    AllCreature,
    Location,
}

/// <summary>Bits of TableSkill.AffectType: how a skill's effect spreads (bit 0 is never set).</summary>
public enum AffectTargetType
{
    AreaBuff = 1,
    SoleSoldier,
    ForwardAllySoldier,
}

/// <summary>Slots of GameSettingMgr's race map TIDs (TableClientSetting RaceMapTID values 1..3).</summary>
public enum MapCreateType
{
    Circuit = 1,
    SigleMap,
    Arena,

    MapCount,
}

/// <summary>Indices of the server's contents options (GameOption.GetContentsOption).</summary>
public static class ContentsOption
{
    public const int Off = 0;
    public const int AncientRemainsOpen = 1;
    public const int GuildWarAttackCountMax = 2;
    public const int OcdBattleRewardTime = 3;
    public const int OcdBattleRewardGuarantee = 4;
    public const int OcdBattleRewardMax = 5;
}

/// <summary>Indices of the server's contents switches (GameOption.GetContentsOption).</summary>
public static class ServerContents
{
    public const int HERO_SKILL_UPGRADE = 10;
    public const int ANCIENT_TOWER_LAB = 11;
}

/// <summary>TableBattleIntrusionEvent-style Type of a placed object.</summary>
public enum StructureType
{
    Static = 0,
    Object = 1,
}

/// <summary>Object ids the client gives its own local creatures (beside GlobalValue's ids).</summary>
public enum CreatureType
{
    DefenceScout = 46000,
}


/// <summary>Names the screens register under (WrapUIBase.Init).</summary>
public static class UIDefine
{
    public static class UIName
    {
        public const string UIRaceIntro = "UIRaceIntro";
        public const string UIRaceCreate = "UIRaceCreate";
    }
}
