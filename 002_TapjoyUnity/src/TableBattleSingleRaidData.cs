/*
 * Holds one nine-field record as plain public fields; with only an empty constructor, numbers
 * start at zero and strings at null.
 */
using UnityEngine;

// -------------------------------------------------
// TableBattleSingleRaidData
// -------------------------------------------------
public class TableBattleSingleRaidData
{
    public uint TID;
    public string Desc;
    public string Name;
    public uint MapTID;
    public uint BossTID;
    public uint DialogTID;
    public uint Reward;
    public ushort MaxTryCnt;
    public byte StageLevel;


    public TableBattleSingleRaidData()
    {
    }
};
