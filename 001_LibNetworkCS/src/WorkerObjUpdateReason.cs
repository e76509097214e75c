/// <summary>
/// Reasons start at 1: Nowaitdone equals StructureCancel at 3, Waitdone equals StructureBuildEnd at
/// 4, and BuyCash is set to 8, so 7 has no name.
/// </summary>
public enum WorkerObjUpdateReason : byte
{
	StructureBuildStart = 1,
	Buildstart          = StructureBuildStart,
	StructureUpgrade,
	Build = StructureUpgrade,
	StructureCancel,
	StructureBuildEnd,
	Waitdone = StructureBuildEnd,
	Insert,
	Add = Insert,
	Gather,
	Nowaitdone          = StructureCancel,
	BuyCash             = 8,
}
