/*
 * Holds the seconds left in a season as a 64-bit count, zeroed by Clear.
 */
using System;

public class PcSeasonInfo
{
	public UInt64 _RemainSeasonTimeSec;

	public PcSeasonInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_RemainSeasonTimeSec = 0;
	}

	public void CopyMember(PcSeasonInfo o)
	{
		_RemainSeasonTimeSec = o._RemainSeasonTimeSec;
	}
}
