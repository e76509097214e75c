/// <summary>
/// Positional from 0. Max is the count, 4.
/// </summary>
public enum TrophyType : byte
{
    Current,
    MaxDaily,
    MaxHistory,
    Season,

    Max // 갯수 제한
}
