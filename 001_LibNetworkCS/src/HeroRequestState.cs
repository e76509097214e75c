
/// <summary>
/// Hero request progress: Open 0, Processing 1, End 2, with MAX 3.
/// </summary>
public enum HeroRequestState : byte
{
    Open = 0,
    None = Open,
    TryRequest = Open,
    Processing = 1,
    End = 2,
    Schedule = End,
    Result = End,
    MAX = 3,
}
