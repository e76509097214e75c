/// <summary>
/// Battle hash code field width, in characters (a SHA256 hash fixed at Global.g_uBattleHashCodeLength).
/// </summary>
public class AuthKey
{
	public const int HASH_CODE_LENGTH = Global.g_uBattleHashCodeLength;
}
