/*
 * Plain data record with no methods: a ushort TID followed by seven public value fields.
 */
#region Table Data
public class TablePcLvUpData
{
	public ushort TID;
	public int Exp;
	public int TotalExp;
	public byte HallLvMax;
	public ulong PvPResetReqGold;
	public ulong BattleStartReqGold;
	public ulong DefenceStartReqGold;
	public byte OpenRace;
}
#endregion // Table Data
