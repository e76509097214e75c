/*
 * Extends ObjectInfo with a structure's state flag, grid X/Z indexes, build, calculation and
 * deletion timers, parent template and ID, and a StructureJob and StructureStorage kept for the
 * object's lifetime and filled in place.
 */
using System;

public class StructureInfo : ObjectInfo
{
	public byte	_StateFlag;
	public byte	_IdxX;
	public byte	_IdxZ;
	public UInt32	_BuildRemainSec;		
	public UInt32	_LastCalcElapsedSec;		
	public UInt32	_DeletedRemainSec;		
	public UInt32	_ParentTid;
	public UInt16	_ParentID;
	public StructureJob	_Job = new StructureJob();
	public StructureStorage _Storage = new StructureStorage();

	public StructureInfo()
	{
		Clear();
	}

	new public void Clear()
	{
		base.Clear();
		// Must follow base.Clear, which sets _ID to 0; a cleared structure has both ID and parent
		// ID at 65535, the UInt16 maximum.
		_ID	= (UInt16)(65535);
		_StateFlag = (byte)(0);
		_IdxX = (byte)(0);
		_IdxZ = (byte)(0);
		_BuildRemainSec = (UInt32)(0);
		_LastCalcElapsedSec = (UInt32)(0);
		_DeletedRemainSec = (UInt32)(0);
		_ParentTid = (UInt32)(0);
		_ParentID = (UInt16)(65535);
		_Job.Clear();
		_Storage.Clear();
	}

	public void CopyMember(StructureInfo o)
	{
		base.CopyMember(o);
		_StateFlag = o._StateFlag;
		_IdxX = o._IdxX;
		_IdxZ = o._IdxZ;
		_BuildRemainSec = o._BuildRemainSec;
		_LastCalcElapsedSec = o._LastCalcElapsedSec;
		_DeletedRemainSec = o._DeletedRemainSec;
		_ParentTid = o._ParentTid;
		_ParentID = o._ParentID;
		_Job.CopyMember(o._Job);
		_Storage.CopyMember(o._Storage);
	}
}
