/// <summary>
/// Service status as int codes, from NotInstalled 0 through Running 4.
/// </summary>
public enum ServiceStatus : int
{
    NotInstalled    = 0,
    Stopped         = 1,
    StopPending     = 2,
    StartPending    = 3,
    Running         = 4,
}
