/// <summary>
/// Session id the game scripts pass to NetworkMgr for the game server connection.
/// </summary>
public class NetType
{
	public const int NT_GAME = (int)ServerType.Game;
}
