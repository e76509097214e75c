/*
 * Pairs own and enemy GuildWarScore objects with three-slot reward and added money arrays and an
 * added cash value; Clear and CopyMember work on the scores in place.
 */
using System;
using System.Collections.Generic;

public class GuildWarResult
{
	public GuildWarScore _MyScore = new GuildWarScore();
	public GuildWarScore _EnemyScore = new GuildWarScore();

	public UInt64[]			_RewardMoney= new UInt64[3];	
	public UInt64[]			_AddMoney	= new UInt64[3];	
	public UInt32			_AddCash;			

	public GuildWarResult()
	{
		Clear();
	}

	public void Clear()
	{
		_MyScore.Clear();
		_EnemyScore.Clear();
		
		for (int i = 0; i < 3; ++i) _RewardMoney[i] = (UInt64)(0);
		for (int i = 0; i < 3; ++i) _AddMoney[i] = (UInt64)(0);
		_AddCash = (UInt32)(0);
	}

	public void CopyMember(GuildWarResult o)
	{
		_MyScore.CopyMember(o._MyScore);
		_EnemyScore.CopyMember(o._EnemyScore);
		
		
		// Array.CopyTo fills the existing arrays, which must be at least as long as the source's;
		// both start with 3 slots.
		o._RewardMoney.CopyTo(_RewardMoney, 0);
		o._AddMoney.CopyTo(_AddMoney, 0);
		_AddCash = o._AddCash;
	}

}
