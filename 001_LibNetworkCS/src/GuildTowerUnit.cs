/*
 * Holds a template ID, a level and a count, zeroed by Clear and copied field by field by
 * CopyMember.
 */
using System;

public class GuildTowerUnit
{

    public UInt32 _Tid;
    public byte _Lv;
    public Int32 _Cnt;

    public GuildTowerUnit()
    {
        Clear();
    }

    public void Clear()
    {
        _Tid = 0;
        _Lv = 0;
        _Cnt = 0;
    }

    public void CopyMember(GuildTowerUnit o)
    {
        _Tid = o._Tid;
        _Lv = o._Lv;
		_Cnt = o._Cnt;
    }

}
