/*
 * Holds one row of per-level object stats as public fields, with list fields for columns that
 * carry several values, such as costs and spawn IDs.
 */
using System.Collections.Generic;

public class TableObjectLvStatData
{
	public uint TID;
	public string Desc;
	public byte LEVEL_STAT;
	public int HP;
	public int MP;
	public int Atk;
	public int SAtk;
	public int Def;
	public int AS;
	public int MinRange;
	public int MaxRange;
	public int Sight;
	public int Speed;
	public int SightDeg;
	public uint ReqCash;
	public uint BuildTime;
	public uint UpgradeTime;
	public byte LimitLevel;
	public uint Capacity;
	public uint Output;
	public uint ShapeTID;
	public int Exp;
	public int Weight;
	public byte ReqWorker;
	public uint RewardMailTID;
	public ushort MaxWorker;
	public uint ExtinctTime;
	public uint ReqRune;
	/// <summary>
	/// The list fields start empty rather than null, so a loader can Add to them directly and a row
	/// with no values keeps an empty list.
	/// </summary>
	public List<ulong> ReqMoney = new List<ulong>();
	public List<ulong> UnitUpgradeMoney = new List<ulong>();
	public List<ulong> MoneyCapacity = new List<ulong>();
	public List<uint> RandomBox = new List<uint>();
	public List<uint> SpawnTID = new List<uint>();
	public List<uint> StructureSpawnTID = new List<uint>();
	public List<ulong> ReqAncientItem = new List<ulong>();
}
