// Levels and choices of the game options; the option screen stores a toggle's index and casts it
// to these, so the order is the order of the toggles.

public enum EffectOptionLevel
{
    Low = 0,
    Medium,
    High,

    /// <summary>No level applied yet.</summary>
    Max,
}

public enum ResolutionOptionLevel
{
    Low = 0,
    Medium,
    High,
}

/// <summary>The value is the index of the engine quality level it selects (0, 1, 2).</summary>
public enum QualityOptionLevel
{
    Fastest = 0,
    Simple,
    Fantastic,
}

/// <summary>Push notification setting.</summary>
public enum PushType
{
    On = 0,
    JustDaytime,
    Off,
}
