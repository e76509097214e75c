/*
 * Holds one row of guild raid base data as public fields that callers set directly after
 * construction.
 */
using System;

public class TableGuildRaidBaseData 
{
	public uint TID;
	public string Desc;
	public string Name;
	public uint RaidTid;
	public byte Type;
	public byte Slot;
	public uint MapTid;
	public uint BossTID;
	public string Icon;
	public byte Difficulty;

	public TableGuildRaidBaseData () {}
}
