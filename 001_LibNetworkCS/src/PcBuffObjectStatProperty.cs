
/// <summary>
/// Battle context of a stat buff: All 0, PvE 1, PvP 2.
/// </summary>
public enum PcBuffObjectStatProperty : byte
{
    All   = 0,
    PvE   = 1,
    City  = PvE,
    PvP   = 2,
    Battle = PvP,
}
