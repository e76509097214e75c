/*
 * Holds two normal reward slots and one great reward, all HeroRequestRewardResource references.
 */
using System;
using System.Collections.Generic;

public class HeroRequestReward
{
	public HeroRequestRewardResource[]	_Normal= new HeroRequestRewardResource[2];
	public HeroRequestRewardResource	_Great;

	public HeroRequestReward()
	{
		Clear();
	}

	public void Clear()
	{
		// A new instance has both slots null, so Clear resets only slots already filled.
		for (byte i = 0; i < 2; i++)
		{
			if (null != _Normal[i])_Normal[i].Clear();
		}
		if (null != _Great)_Great.Clear();
	}
	public void CopyMember( HeroRequestReward o )
	{
		o._Normal.CopyTo(_Normal, 0);
		// Copies the reference, as for the normal rewards.
		_Great = o._Great;
	}
}
