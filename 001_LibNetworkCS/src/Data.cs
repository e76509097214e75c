/// <summary>
/// Bytes one record takes on the wire in the requests that send arrays of records.
/// </summary>
public class Data
{
	// Key 2, type 4, time 4, x 4, z 4, tid 4, lv 1, structure id 2, count 2, index 1, group 1.
	public const int SIZE_BATTLE_EVENT = 29;
	// Type 1, kind 1, id 2, hp 4.
	public const int SIZE_BATTLE_DAMAGE_OBJECT = 8;
	// Tid 4, structure no 2, x 1, z 1, level 1, value 4.
	public const int SIZE_STRUCTURE_LAYOUT_OBJECT = 13;
}
