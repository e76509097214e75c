/*
 * Holds a worker's template and number, remaining seconds, assigned structure number and a
 * default-worker byte.
 */
using System;

public class WorkerObj
{
	public UInt32	_Tid;
	public UInt32	_WorkerNo;
	public UInt32	_RemainSec;			
	public UInt16 	_StructureNo;			
	public byte	_bDefaultWorker;			

	public WorkerObj()
	{
		Clear();
	}

	public void Clear()
	{
		_Tid = (UInt32)(0);
		_WorkerNo = (UInt32)(0);
		_RemainSec = (UInt32)(0);
		// Clears to 65535 rather than 0, as StructureInfo and StructureLayoutObject do for their
		// structure numbers.
		_StructureNo = (UInt16)(65535);
		_bDefaultWorker = (byte)(0);
	}

	public void CopyMember(WorkerObj o)
	{
		_Tid = o._Tid;
		_WorkerNo = o._WorkerNo;
		_RemainSec = o._RemainSec;
		_StructureNo = o._StructureNo;
		_bDefaultWorker = o._bDefaultWorker;
	}
}
