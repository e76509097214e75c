/// <summary>
/// Service ids taken from ServerType: Common 1, Game 2, Login 3, Battle 4, Starter 5.
/// </summary>
public enum ServiceNames : int
{
    ServerCommon    = (int)ServerType.Common,
    ServerGame      = (int)ServerType.Game,
    ServerLogin     = (int)ServerType.Login,
    ServerBattle	= (int)ServerType.Battle,
    ToolStarter		= (int)ServerType.Starter,
}
