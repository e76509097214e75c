/*
 * UpgradeInfo groups three UpgradeBase slots, each with up to 30 ObjectHeader entries and a count.
 * Clear resets only entries already allocated. CopyMember copies array references, so both
 * instances then share the same element objects.
 */
using System;
using System.Collections.Generic;


public class UpgradeBase
{
	public byte _ObjectCnt;
	public ObjectHeader[] _Object = new ObjectHeader[30];	// 건설, 연구, 제작 등 업그레이드 항목

	public UpgradeBase()
	{
		Clear();
	}

	public void Clear()
	{
		_ObjectCnt = 0;
		for (int i = 0; i < _Object.Length; i++)
		{
			if(_Object[i] != null)
				_Object[i].Clear();
		}
	}

	public void CopyMember(UpgradeBase o)
	{
		_ObjectCnt = o._ObjectCnt;
		o._Object.CopyTo(_Object, 0);
	}
}

public class UpgradeInfo
{
	public UpgradeBase[] _Info = new UpgradeBase[3];	// 0-BUILD, 1-STRUCTURE, 2-FACTORY

	public UpgradeInfo()
	{
		Clear();
	}

	public void Clear()
	{
		for (int i = 0; i < _Info.Length; i++)
		{
			if(_Info[i] != null)
				_Info[i].Clear();
		}
	}

	public void CopyMember(UpgradeInfo o)
	{
		o._Info.CopyTo(_Info, 0);
	}
}
