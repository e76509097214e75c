/*
 * Holds a guild's war totals: points, stars, win and attack counts and an average destroy rate,
 * plus a GuildInfo object that lives as long as the score and is reset or filled in place, never
 * replaced.
 */
using System;

public class GuildWarScore
{
	public GuildInfo _Guild = new GuildInfo();

	public int		_Point;
	public int		_Star;
	public UInt32	_WinCnt;
	public UInt32	_AttackCnt;
	public float	_AvgDestroyRate;

	public GuildWarScore()
	{
		Clear();
	}

	public void Clear()
	{
		_Guild.Clear();
		
		_Point	= (int)(0);
		_Star	= (int)(0);
		_WinCnt	= (UInt32)(0);
		_AttackCnt	= (UInt32)(0);
		_AvgDestroyRate	= (float)(0.0f);
	}

	public void CopyMember(GuildWarScore o)
	{
		_Guild.CopyMember(o._Guild);
		
		_Point = o._Point;
		_Star = o._Star;
		_WinCnt = o._WinCnt;
		_AttackCnt = o._AttackCnt;
		_AvgDestroyRate = o._AvgDestroyRate;
	}

}
