/*
 * Places one structure in a layout by template, number, X/Z position and level, with one extra
 * value.
 */
using System;

public class StructureLayoutObject
{
	public UInt32	_StructureTid;
	public UInt16	_StructureNo;
	public byte	_PosX;
	public byte	_PosZ;
	public byte	_Level;
	public UInt32	_Value1;

	public StructureLayoutObject()
	{
		Clear();
	}

	public void Clear()
	{
		_StructureTid = (UInt32)(0);
		// Clears to 65535, the UInt16 maximum, while every other field clears to 0.
		_StructureNo = (UInt16)(65535);
		_PosX = (byte)(0);
		_PosZ = (byte)(0);
		_Level = (byte)(0);
		_Value1 = (UInt32)(0);
	}
	
	public void CopyMember(StructureLayoutObject o)
	{
		_StructureTid = o._StructureTid;
		_StructureNo = o._StructureNo;
		_PosX = o._PosX;
		_PosZ = o._PosZ;
		_Level = o._Level;
		_Value1 = o._Value1;
	}
}
