/*
 * Holds one hero request: its template and occupation template IDs, a state byte, remaining
 * seconds, and a hero template ID with a result byte; Clear zeroes all six fields and CopyMember
 * copies them.
 */
using System;

public class HeroRequest
{
	public UInt32	_Tid;      
	public UInt32	_OccupationTid; 
	public byte	_State;			  
	public UInt32	_RemainTimeSec;  

	public UInt32	_HeroTid;   
	public byte	_Result;		

	public HeroRequest()
	{
		Clear();
	}

	public void Clear()
	{
		_Tid			= (UInt32)(0);
		_OccupationTid			= (UInt32)(0);
		_State			= (byte)(0);
		_RemainTimeSec	= (UInt32)(0);
	
		_HeroTid		= (UInt32)(0);
		_Result		= (byte)(0);
	}
	public void CopyMember(HeroRequest o)
	{
		_Tid = o._Tid;
		_OccupationTid = o._OccupationTid;
		_State = o._State;
		_RemainTimeSec = o._RemainTimeSec;
		_HeroTid = o._HeroTid;
		_Result = o._Result;
	}
}
