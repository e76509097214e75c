
/// <summary>
/// Quest category as an int: Achieve 0, or daily 1 under both spellings.
/// </summary>
public enum QuestType
{
    Achieve = 0,
    Dailiy  = 1,
    Daily   = Dailiy,
}
