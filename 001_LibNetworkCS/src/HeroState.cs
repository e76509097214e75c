
public enum HeroState : byte
{
    /// <summary>
    /// Implicit values 0, 1, 2; None is the default-initialised state.
    /// </summary>
    None,
    Idle = None,
    Normal = None,
    Dead,
    Revival,
    Battle = 3,
}
