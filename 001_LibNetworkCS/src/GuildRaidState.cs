
/// <summary>
/// Guild raid phase: 0 closed, 1 open and 2 calculating. FIGHT resolves to 2 and Ready to 1, and
/// ExtendedOff is 4.
/// </summary>
public enum GuildRaidState :byte
{
	Close		    = 0, // 닫힘.
	None			= Close,
	NONE			= Close,
	Open		    = 1, // 오픈. (출격가능)
	FIGHT			= InCalculate,
	Raiding			= Open,
	InCalculate		= 2, // 보상받기전단계
	End				= InCalculate,
	Ready			= Open,
	READY			= Ready,
	ExtendedOff		= 4,
}
