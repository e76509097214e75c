/// <summary>
/// Plain holder of one row's values, with no parsing or behaviour of its own.
/// </summary>
public class TableBattleDefenceWaveShipData
{
	public uint TID;
	public string Desc;
	public uint WaveTid;
	public byte Ship;
	public uint UnitTid;
	public byte UnitLv;
	public ushort UnitCnt;
}
