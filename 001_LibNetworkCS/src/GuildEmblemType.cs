
/// <summary>
/// Guild emblem kind: Custom 0 or Nation 1, each with two alias names.
/// </summary>
public enum GuildEmblemType : byte
{
    Custom = 0,
    Sigil  = Custom,
    MyEmblem = Custom,
    Nation = 1,
    Flag   = Nation,
}
