/*
 * Holds a player's ranking entry: number, race, name, level, main hero, trophies, rank, attack and
 * defence success counts, and a GuildInfo reset and filled in place.
 */
using System;

public class RankingPcInfo
{
	public long			_PcNo;
	public byte			_Race;
	public string			_Name;
	public byte			_Lv;
	public UInt32		_MainHeroTid;	
	public	int			_Trophy;		
	public	byte		_Rank;			
	public	long		_AtkScsCnt;
	public	long		_DefScsCnt;
	public	GuildInfo	_Guild = new GuildInfo();

	public RankingPcInfo()
	{
		Clear();
	}

	public void Clear()
	{
		// Clears to number -1 and level 1 rather than 0.
		_PcNo = (long)((long)(-1));
		_Race = (byte)(0);
		_Name = string.Empty;
		_Lv = (byte)(1);
		_MainHeroTid = (UInt32)(0);
		_Trophy = (int)(0);
		_Rank = (byte)(0);
		_AtkScsCnt = (long)(0);
		_DefScsCnt = (long)(0);
		_Guild.Clear();
	}

	public void CopyMember(RankingPcInfo o)
	{
		_PcNo = o._PcNo;
		_Race = o._Race;
		_Name = o._Name;
		_Lv = o._Lv;
		_MainHeroTid = o._MainHeroTid;
		_Trophy = o._Trophy;	
		_Rank = o._Rank;
		_AtkScsCnt = o._AtkScsCnt;
		_DefScsCnt = o._DefScsCnt;
		_Guild.CopyMember(o._Guild);
	}
}
