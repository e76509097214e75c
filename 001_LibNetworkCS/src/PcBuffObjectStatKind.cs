
/// <summary>
/// Object stat boosted by a buff: Damage 0, HP 1, Mana 2.
/// </summary>
public enum PcBuffObjectStatKind : byte
{
    Damage	= 0,
    HP		= 1,
    Mana	= 2,
    REMOTE_TROOP_PABBLE_CAPACITY	= Mana,
}
