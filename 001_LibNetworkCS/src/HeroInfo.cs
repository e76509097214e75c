/*
 * Extends ObjectHeader with a hero's piece count, current and total SP, a state byte, revival
 * time, four skill levels and a defence structure number.
 */
using System;
using System.Collections.Generic;

public class HeroInfo : ObjectHeader
{
	public UInt32	_Piece;
	public byte	_Sp;
	public byte	_TotalSp;
	public byte	_State;			
	public enum HeroState : byte { Revival = (byte)global::HeroState.Dead, Battle = (byte)global::HeroState.Battle, }	// the hero camp's marks: a fallen hero to revive; its revival counting down
	public UInt32	_RevivalTime;	
	public byte[]	_SkillLvs = new byte[4];
	public UInt16	_DefenceStructureNo;	

	/// <summary>
	/// True for any nonzero _State, not just one value.
	/// </summary>
	public bool _IsDead { get { return (_State != 0); } }		

	public HeroInfo()
	{
		Clear();
	}

	new public void Clear()
	{
		base.Clear();
		_Piece	= (UInt32)(0);
		_Sp		= (byte)(0);
		_TotalSp	= (byte)(0);
		_State	= (byte)(0);
		_RevivalTime	= (UInt32)(0);
		
		for (int i = 0; i < 4; i++)
		    _SkillLvs[i] = (byte)(0);
		// Clears to 65535, the UInt16 maximum, not 0.
		_DefenceStructureNo = (UInt16)(65535);
	}

	public void CopyMember(HeroInfo o)
	{
		base.CopyMember(o);
		_Piece = o._Piece;
		_Sp = o._Sp;
		_TotalSp = o._TotalSp;
		_State	= o._State;
		// The revival time is not taken from the source; the copy always gets 0.
		_RevivalTime = (UInt32)0;
		
		o._SkillLvs.CopyTo(_SkillLvs, 0);
		_DefenceStructureNo = o._DefenceStructureNo;
	}
}
