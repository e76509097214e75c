/*
 * Lists what a reward grants: cash, three money amounts, five runes, battle stones, experience,
 * medals, a hero piece template and count, and five ancient items; Clear zeroes all of it.
 */
using System;
using System.Collections.Generic;

public class RewardInfo
{
	public UInt32 _Cash;
	public UInt64[] _Money = new UInt64[3];
	public UInt32[] _Rune = new UInt32[5];
	public UInt32 _BattleStone;
	public int _Exp;
	public int _Medal;
	public UInt32 _HeroPieceTID;
	public UInt32 _HeroPieceCnt;
	public UInt32[] _AncientItem = new UInt32[5];


	public RewardInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Cash = (UInt32)(0);
		for (int i = 0; i < 3; ++i) _Money[i] = (UInt64)(0);		
		for (int i = 0; i < 5; ++i) _Rune[i] = (UInt32)(0);
		_BattleStone = (UInt32)(0);
		_Exp = (int)(0);
		_Medal = (int)(0);
		_HeroPieceTID = (UInt32)(0);
		_HeroPieceCnt = (UInt32)(0);
		for (int i = 0; i < 5; ++i) _AncientItem[i] = (UInt32)(0);

	}

	public void CopyMember(RewardInfo o)
	{
		_Cash = o._Cash;
		// CopyTo writes into this object's arrays, so they stay distinct from the source's; each
		// must be at least as long as the source array.
		o._Money.CopyTo( _Money, 0 );
		o._Rune.CopyTo( _Rune, 0 );
		_BattleStone = o._BattleStone;
		_Exp = o._Exp;
		_Medal = o._Medal;
		_HeroPieceTID = o._HeroPieceTID;
		_HeroPieceCnt = o._HeroPieceCnt;
		o._AncientItem.CopyTo(_AncientItem, 0);
	}

}
