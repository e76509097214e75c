
/// <summary>
/// Hero state, in which Dead follows Normal 0 and so becomes 1, the same value as Idle.
/// </summary>
public enum HeroState : byte
{
    None,
    Idle = Dead,
    Normal = None,
    Dead,
    Revival,
    Battle = Revival,
}
