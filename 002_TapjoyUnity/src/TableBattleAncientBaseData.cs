/*
 * Holds one record's fields; its two lists start out empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableBattleAncientBaseData
{
    public uint TID;
    public string Desc;
    public uint MapTID;
    public List<uint> DestoryPercent = new List<uint>();
    public uint BossTID;
    public uint Difficulty;
    public List<uint> RewardTid = new List<uint>();
}
