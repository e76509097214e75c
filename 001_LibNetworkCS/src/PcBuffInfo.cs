/*
 * Describes one active buff: its template, race, source, type, kind, property and affected
 * template, with a percent and a constant value and remaining seconds.
 */
using System;

public class PcBuffInfo
{
	public UInt32	_Tid;
	public byte	_Race;
	public byte	_FromType;			
	public byte	_Type;				
	public byte	_Kind;				
	public byte    _Property;          
    public UInt32  _AffectTid;          

                                    
	public float	_PercentValue;
	public int	_ConstantValue;
	public UInt32	_RemainTimeSec;		

	public PcBuffInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Tid	= (UInt32)(0);
		// Race, source and type clear to 4, 3 and 8 rather than 0; PcBuffSmallInfo also clears its
		// type to 8.
		_Race	= (byte)(4);
		_FromType	= (byte)(3);
		_Type	= (byte)(8);
		_Kind	= (byte)(0);
        _Property = (byte)(0);
        _AffectTid = 0;

		_PercentValue	= (float)(0.0f);
		_ConstantValue	= (int)(0);
		_RemainTimeSec	= (UInt32)(0);
	}
	
	public void CopyMember(PcBuffInfo o)
	{
		_Tid = o._Tid;
		_Race = o._Race;
		_FromType = o._FromType;
		_Type = o._Type;
		_Kind = o._Kind;
        _Property = o._Property;
        _AffectTid = o._AffectTid;

		_PercentValue = o._PercentValue;

		_ConstantValue = o._ConstantValue;
		_RemainTimeSec = o._RemainTimeSec;	
	}
}
