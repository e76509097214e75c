/// <summary>
/// Holds one invasion record's IDs, text, icon string and byte stage level; it contains no logic.
/// </summary>
public class TableBattleOccupationInvasionData
{

    public uint TID;
    public string Desc;
    public string Name;
    public uint MapTID;
    public uint BossTID;
    public uint Reward;
    public string Icon;
    public byte StageLevel;
    public TableBattleOccupationInvasionData()
    {
    }
}
