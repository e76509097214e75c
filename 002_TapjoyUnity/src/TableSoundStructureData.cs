/// <summary>
/// Holds one row of structure sound settings: a TID, a comment, then for each of eight events
/// (Create, Complete, Destroy, Select, Remove, Fire, Hit, Resource) a string with a volume and a
/// delay.
/// </summary>
public class TableSoundStructureData
{
	public uint TID;
	public string Comment;
	public string Create;
	public float CreateVolume;
	public float CreateDelay;
	public string Complete;
	public float CompleteVolume;
	public float CompleteDelay;
	public string Destroy;
	public float DestroyVolume;
	public float DestroyDelay;
	public string Select;
	public float SelectVolume;
	public float SelectDelay;
	public string Remove;
	public float RemoveVolume;
	public float RemoveDelay;
	public string Fire;
	public float FireVolume;
	public float FireDelay;
	public string Hit;
	public float HitVolume;
	public float HitDelay;
	public string Resource;
	public float ResourceVolume;
	public float ResourceDelay;
}
