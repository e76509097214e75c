/*
 * Records one guild war battle: war and battle-info keys, a start time, attacking and defending
 * guild numbers, player numbers and names, and a destroy rate; Clear resets it and CopyMember
 * copies each field.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

public class GuildWarBattleHistory
{
	public UInt64	_WarKey;
	public FILETIME	_StartTime;
	public UInt32	_AtkGuildNo;
	public long	_AtkPcNo;
	public string	_AtkPcName;
	public UInt32	_DefGuildNo;
	public long	_DefPcNo;
	public string	_DefPcName;
	public float	_DestroyRate;
	public UInt64	_BattleInfoKey;

	public GuildWarBattleHistory()
	{
		Clear();
	}

	public void Clear()
	{
		_WarKey	= (UInt64)(0);
		// FILETIME is a struct, so its two halves are zeroed in place, and the assignment in
		// CopyMember copies it by value.
		_StartTime.dwLowDateTime = 0;
		_StartTime.dwHighDateTime = 0;
		_AtkGuildNo	= (UInt32)(0);
		// Player numbers clear to -1, not 0.
		_AtkPcNo	= (long)((long)(-1));
		_AtkPcName	= string.Empty;
		_DefGuildNo	= (UInt32)(0);
		_DefPcNo	= (long)((long)(-1));
		_DefPcName	= string.Empty;
		_DestroyRate	= (float)(0.0f);
		_BattleInfoKey	= (UInt64)(0);
	}

	public void CopyMember(GuildWarBattleHistory o)
	{
		_WarKey = o._WarKey;
		_StartTime = o._StartTime;
		_AtkGuildNo = o._AtkGuildNo;
		_AtkPcNo = o._AtkPcNo;
		_AtkPcName = o._AtkPcName;
		_DefGuildNo = o._DefGuildNo;
		_DefPcNo = o._DefPcNo;
		_DefPcName = o._DefPcName;
		_DestroyRate = o._DestroyRate;
		_BattleInfoKey = o._BattleInfoKey;
	}

}
