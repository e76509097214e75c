/*
 * Holds one record in public fields with no behaviour: a UInt32 TID, two strings, byte codes, a
 * signed 16-bit PosX/PosY pair, and four more UInt32 fields.
 */
using System;

public class TableBattleOccupationData
{
    public UInt32 TID;
    public String Desc;
    public String Name;
    public byte Type;
    public byte Race;
    public byte CellTID;
    public Int16 PosX;
    public Int16 PosY;
    public byte OpenHallLv;
    public byte StageLevel;
    public byte ResourceType;
    public byte ResourceKind;
    public UInt32 MapTID;
    public UInt32 BossTID;
    public UInt32 Reward;
    public UInt32 DialogTID;
}
