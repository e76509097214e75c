/*
 * Describes a structure's current job by type, template, count and remaining seconds; Clear zeroes
 * all four and CopyMember copies them.
 */
using System;

public class StructureJob
{
	public byte		_Type;
	public UInt32	_Tid;
	public UInt32	_Cnt;
	public UInt32	_RemainSec;		

	public StructureJob()
	{
		Clear();
	}

	public void Clear()
	{
		_Type = (byte)(0);
		_Tid = (UInt32)(0);
		_Cnt = (UInt32)(0);
		_RemainSec = (UInt32)(0);
	}

	public void CopyMember(StructureJob o)
	{
		_Type = o._Type;
		_Tid = o._Tid;
		_Cnt = o._Cnt;
		_RemainSec = o._RemainSec;
	}
}
