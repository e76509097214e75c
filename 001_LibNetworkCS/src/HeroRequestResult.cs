
/// <summary>
/// Hero request outcome: None 0, Failed 1, Success 2, GreatSuccess 3.
/// </summary>
public enum HeroRequestResult : byte
{
    None         = 0,
    Failed       = 1,
    Fail         = Failed,
    Success      = 2,
    GreatSuccess = 3,
}
