
public enum GuildMemberGrade : byte
{
    /// <summary>
    /// Grades start at 1, so a zero value is no valid grade.
    /// </summary>
    Member = 1,
    Elder = 2,
    Master = 3,

    Max = 4,
}
