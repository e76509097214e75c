/*
 * Holds a type, kind, 16-bit ID and HP count; construction zeroes them through Clear, and
 * CopyMember overwrites them from another instance.
 */
using System;

public class BattleDamageObject
{
	public byte	_Type;
	public byte	_Kind;
	public UInt16	_ID;
	public int	_HP;

	public BattleDamageObject()
	{
		Clear();
	}

	public void Clear()
	{
		_Type	= (byte)(0);
		_Kind	= (byte)(0);
		_ID	= (UInt16)(0);
		_HP	= (int)(0);
	}

	public void CopyMember(BattleDamageObject o)
	{
		_Type = o._Type;
		_Kind = o._Kind;
		_ID = o._ID;
		_HP = o._HP;
	}
}
