/*
 * Holds one player's number and name with a destroy rate and a battle-info key; Clear sets the
 * number to -1 and the rest to zero or empty.
 */
using System;

public class GuildWarBattleSimpleResult
{
	public long		_PcNo;
	public string	_PcNm;
	public float	_DestroyRate;
	public UInt64	_BattleInfoKey;

	public GuildWarBattleSimpleResult()
	{
		Clear();
	}

	public void Clear()
	{
		_PcNo	= (long)((long)(-1));
		_PcNm	= string.Empty;
		_DestroyRate	= (float)(0.0f);
		_BattleInfoKey	= (UInt64)(0);
	}

	public void CopyMember(GuildWarBattleSimpleResult o)
	{
		_PcNo = o._PcNo;
		_PcNm = o._PcNm;
		_DestroyRate = o._DestroyRate;
		_BattleInfoKey = o._BattleInfoKey;
	}

}
