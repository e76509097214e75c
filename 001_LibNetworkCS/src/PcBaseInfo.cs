/*
 * Holds a player's base profile: number, race, name, level, experience, attack and main hero IDs,
 * a publisher character number, trophies, rank, cash, and fixed arrays of money, money caps,
 * runes, battle stones and ancient items. With no constructor, nothing calls Clear on creation, so
 * a new instance holds default values (number 0, level 0, name null) until Clear runs.
 */
using System;
using System.Collections.Generic;

public class PcBaseInfo
{
	public long _PcNo;
	public byte _Race;
	public string _Name;
	public byte _LV;
	public int _Exp;
	public UInt32 _AttackHeroTID;
	public UInt32 _MainHeroTID;
	public long _PublisherCharNo;
	public int[] _Trophy = new int[4];
	public byte _Rank;
	public UInt32 _Cash;
	public UInt64[] _Money = new UInt64[3];
	public UInt64[] _MoneyMax = new UInt64[3];
	public UInt32[] _Rune = new UInt32[5];
	public UInt32[] _BattleStone = new UInt32[2];
	public UInt32[] _AncientItem = new UInt32[5];

	public void Clear()
	{
		_PcNo = (long)((long)(-1));
		_Race = (byte)(0);
		_Name = string.Empty;
		// A cleared player has number -1 and level 1, not 0.
		_LV = (byte)(1);
		_Exp = (int)(0);
		_AttackHeroTID = (UInt32)(0);
		_MainHeroTID = (UInt32)(0);
		for (int i = 0; i < 4; ++i) _Trophy[i] = (int)(0);
		_Rank = (byte)(0);
		_Cash = (UInt32)(0);
		for (int i = 0; i < 3; ++i) _Money[i] = (UInt64)(0);
		for (int i = 0; i < 3; ++i) _MoneyMax[i] = (UInt64)(0);
		for (int i = 0; i < 5; ++i) _Rune[i] = (UInt32)(0);
		for (int i = 0; i < 2; ++i) _BattleStone[i] = (UInt32)(0);
		for (int i = 0; i < 5; ++i) _AncientItem[i] = (UInt32)(0);
	}

	public void CopyMember(PcBaseInfo o)
	{
		_PcNo = o._PcNo;
		_Race = o._Race;
		_Name = o._Name;
		_LV = o._LV;
		_Exp = o._Exp;
		_AttackHeroTID = o._AttackHeroTID;
		_MainHeroTID = o._MainHeroTID;
		// CopyTo writes into this object's existing arrays, so they stay separate from the
		// source's; each must be at least as long as the source array.
		o._Trophy.CopyTo(_Trophy, 0);
		_Rank = o._Rank;
		_Cash = o._Cash;
		o._Money.CopyTo(_Money, 0);
		o._MoneyMax.CopyTo(_MoneyMax, 0);
		o._Rune.CopyTo(_Rune, 0);
		o._BattleStone.CopyTo(_BattleStone, 0);
		o._AncientItem.CopyTo(_AncientItem, 0);
	}

}
