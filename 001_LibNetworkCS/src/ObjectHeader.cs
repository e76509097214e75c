/*
 * Base holding a template ID and level; ObjectInfo and HeroInfo extend it and chain to its Clear
 * and CopyMember.
 */
using System;

public class ObjectHeader
{
	public UInt32	_TID;
	public byte	_Lv;

	public ObjectHeader()
	{
		Clear();
	}

	public void Clear()
	{
		_TID	= (UInt32)(0);
		_Lv	= (byte)(0);
	}

	public void CopyMember(ObjectHeader o)
	{
		_TID = o._TID;
		_Lv = o._Lv;
	}
}
