
/// <summary>
/// Guild war attack step: Ready 0, Start 1, End 2, Defence 3.
/// </summary>
public enum GuildWarUnderAttackState : byte
{
	Ready		= 0,
	Start		= 1,
	Attacking	= Start,
	End			= 2,
	Attacked	= End,
	Defence		= 3,
}
