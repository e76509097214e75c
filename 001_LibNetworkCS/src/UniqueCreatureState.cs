/// <summary>
/// Three byte states numbered 0 to 2, with no count member.
/// </summary>
public enum UniqueCreatureState : byte
{
	None = 0,
	Ready = 1,
	Hunting = 2,
}
