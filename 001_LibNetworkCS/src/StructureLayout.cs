using System;
using System.Collections.Generic;

/// <summary>
/// Up to 512 layout entries; _StructureCnt counts the used ones.
/// </summary>
public class StructureLayout
{
	public UInt16 _StructureCnt;
	public StructureLayoutObject[] _Structure = new StructureLayoutObject[512];

	public StructureLayout()
	{
		Clear();
	}

	public void Clear()
	{
		_StructureCnt = 0;
		// Slots start null and are never created here, so Clear skips nulls.
		for (UInt16 i = 0; i < _Structure.Length; i++)
			if (_Structure[i] != null)_Structure[i].Clear();
	}

	public void CopyMember(StructureLayout o)
	{
		_StructureCnt = o._StructureCnt;
		// Copies references, so both layouts then share the same entry objects.
		o._Structure.CopyTo(_Structure, 0);
	}
}
