/*
 * Cut-down buff record with only a type and remaining seconds; Clear sets the type to 8, as
 * PcBuffInfo does.
 */
using System;

public class PcBuffSmallInfo
{
	public byte	_Type;
	public UInt32	_RemainTimeSec;

	public PcBuffSmallInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Type	= (byte)(8);
		_RemainTimeSec	= (UInt32)(0);
	}
	
	public void CopyMember(PcBuffSmallInfo o)
	{
		_Type = o._Type;
		_RemainTimeSec = o._RemainTimeSec;	
	}
}
