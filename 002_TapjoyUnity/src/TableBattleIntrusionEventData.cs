/*
 * Holds one row of a battle intrusion event table as public fields: scalar values plus lists, each
 * list initialised empty so it is never null unless reassigned.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//=============================================================================
// TableBattleIntrusionEvent
//=============================================================================

public class TableBattleIntrusionEventData
{
	public uint TID;
	public string Desc;
	public string Name;
	public string UIDecs;
	public byte OpenHallLv;
	public uint OccupationTID;
	public string OccupationIcon;
	public byte SlotLvFactor;
	public byte ChallengeSlotRange;
	public byte DayOfWeek;
	public byte StartTimeH;
	public byte ProgressTimeH;
	public byte BattleType;
	public byte TryLimitCnt;
	public uint StartDialog;
	public List<byte> ThemeColor = new List<byte>();
	/// <summary>
	/// Ten separate slot lists, Slot_0 through Slot_9; code choosing a slot by number must map that
	/// number to the matching field by name.
	/// </summary>
	public List<uint> Slot_0 = new List<uint>();
	public List<uint> Slot_1 = new List<uint>();
	public List<uint> Slot_2 = new List<uint>();
	public List<uint> Slot_3 = new List<uint>();
	public List<uint> Slot_4 = new List<uint>();
	public List<uint> Slot_5 = new List<uint>();
	public List<uint> Slot_6 = new List<uint>();
	public List<uint> Slot_7 = new List<uint>();
	public List<uint> Slot_8 = new List<uint>();
	public List<uint> Slot_9 = new List<uint>();

}
