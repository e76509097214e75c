/*
 * Extends ObjectInfo with a parent ID and an X/Y/Z position; Clear and CopyMember run the
 * ObjectInfo versions first, then handle these four fields.
 */
using System;

public class CreatureInfo : ObjectInfo
{
	public UInt16 _ParentID;
	public float _PosX;
	public float _PosY;
	public float _PosZ;

	public CreatureInfo()
	{
		Clear();
	}

	new public void Clear()
	{
		base.Clear();
		_ParentID = (UInt16)(0);
		_PosX = (float)(0);
		_PosY = (float)(0);
		_PosZ = (float)(0);
	}

	public void CopyMember(CreatureInfo o)
	{
		base.CopyMember(o);
		_ParentID = o._ParentID;
		_PosX = o._PosX;
		_PosY = o._PosY;
		_PosZ = o._PosZ;
	}
}
