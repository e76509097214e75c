// Kinds used by the workers and gathering.

/// <summary>Default is the worker every player has (_bDefaultWorker 1); Cash is a hired one.</summary>
public enum WorkerProperty
{
    Default = 0,
    Cash = 1,

    CASH = Cash,
}

/// <summary>The job a worker is sent to do.</summary>
public enum ToDoKind
{
    None = 0,
    Build,
    Gather,
    CarryWood,
    CarryStone,
}

/// <summary>
/// What is gathered; the value is also the GatherMgr.m_GatherInfos index (0 monster, 1 structure),
/// and a structure under construction uses the structure slot. Only Creature and Structure have a HUD.
/// </summary>
public enum GatherType
{
    Creature = 0,
    Structure = 1,

    Max = 2,

    Construct = Structure,
}

/// <summary>State of a gather (GatherInfo.m_StateFlag: 1 running, 3 end requested) and of its HUD.</summary>
public enum GatherState
{
    Possible = 0,
    Gathering = 1,
    StartGather = 2,
    Push = 3,
    ReadyGather = 4,
    Boost = 5,
    Action = 6,

    Max = 7,
}

/// <summary>Who a global buff applies to; the first index of GlobalBuff's table.</summary>
public enum GlobalBuffTarget
{
    Structure = 0,

    Max,
}
