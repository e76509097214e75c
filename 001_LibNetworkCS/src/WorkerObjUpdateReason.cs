/// <summary>
/// Starts at 1, so 0 is not a named reason.
/// </summary>
public enum WorkerObjUpdateReason : byte
{
	StructureBuildStart = 1,
	StructureUpgrade,
	StructureCancel,
	StructureBuildEnd,
	Insert,
	Gather,
}
