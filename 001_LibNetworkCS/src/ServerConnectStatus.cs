/// <summary>
/// Server connection status: Connecting 0, Connected 1, Disconnected 2.
/// </summary>
public enum ServerConnectStatus
{
    Connecting		= 0,
    Connected		= 1,
    Disconnected    = 2,
}
