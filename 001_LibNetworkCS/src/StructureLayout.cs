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
		// Each entry is copied into a new object, so the layouts share none; null slots stay null.
		for (int i = 0; i < o._Structure.Length; i++)
		{
			_Structure[i] = null;
			if (o._Structure[i] == null)
				continue;
			_Structure[i] = new StructureLayoutObject();
			_Structure[i].CopyMember(o._Structure[i]);
		}
	}
}
