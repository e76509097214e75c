/*
 * Describes one reward resource by type, kind and 64-bit value, with a hide flag; Clear sets the
 * flag false and the rest to zero.
 */
using System;

public class HeroRequestRewardResource
{
	public bool		_Hide;
	public byte		_Type;
	public byte		_Kind;
	public UInt64	_Value;

	public HeroRequestRewardResource()
	{
		Clear();
	}

	public void Clear()
	{
		_Hide	= (bool)(false);
		_Type	= (byte)(0);
		_Kind	= (byte)(0);
		_Value	= (UInt64)(0);
	}
	public void CopyMember( HeroRequestRewardResource o )
	{
		_Hide = o._Hide;
		_Type = o._Type;
		_Kind = o._Kind;
		_Value = o._Value;
	}

}
