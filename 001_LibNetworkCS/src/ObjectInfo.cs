/*
 * Adds a 16-bit ID and a master ID to ObjectHeader; Clear and CopyMember handle the base fields
 * first, then these two.
 */
using System;

public class ObjectInfo : ObjectHeader
{
	public UInt16	_ID;
	public long	_MasterID;

	public ObjectInfo()
	{
		Clear();
	}

	new public void Clear()
	{
		base.Clear();
		_ID	= 0;
		_MasterID	= (long)(0);
	}

	public void CopyMember(ObjectInfo o)
	{
		base.CopyMember(o);
		_ID = o._ID;
		_MasterID = o._MasterID;
	}
}
