
/// <summary>
/// Guild raid base condition: Normal 0, UnderAttack 1, Destroyed 2, with Max 3.
/// </summary>
public enum GuildRaidBaseState : byte
{
	Normal 			= 0,
	UnderAttack		= 1,
	Destroyed		= 2,
	
	Max			    = 3,
}
