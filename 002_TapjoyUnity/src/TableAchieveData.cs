/*
 * Data row for one achievement: its id, text, byte-coded categories, required progress values and
 * reward ids.
 */
using System.Collections.Generic;

public class TableAchieveData
{
	public uint TID;
	public string Desc;
	public string Name;
	public byte QuestType;
	public byte Type;
	public byte Kind;
	public byte Property;
	public byte ProgressType;
	public List<ulong> RequireProgress = new List<ulong>();
	public List<uint> Reward = new List<uint>();
	public string Icon;
	public string Tooltip;
}
