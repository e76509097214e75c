
/// <summary>
/// Guild member grade, 0 for no grade up to Master 3; WaitingApprove is 5, above Max 4.
/// </summary>
public enum GuildMemberGrade : byte
{
    NONE = 0,
    NotGuildMember = NONE,
    Member = 1,
    GRADE_COMMON = Member,
    Elder = 2,
    GRADE_ELDER = Elder,
    Master = 3,
    GRADE_MASTER = Master,

    Max = 4,
    WaitingApprove = 5,
}
