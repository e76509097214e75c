/*
 * Holds a stored item's template ID and count, zeroed by Clear and copied by CopyMember.
 */
using System;

public class StructureStorage
{
	public UInt32	_Tid;
	public UInt32	_Cnt;

	public StructureStorage()
	{
		Clear();
	}

	public void Clear()
	{
		_Tid = (UInt32)(0);
		_Cnt = (UInt32)(0);
	}

	public void CopyMember(StructureStorage o)
	{
		_Tid = o._Tid;
		_Cnt = o._Cnt;
	}
}
