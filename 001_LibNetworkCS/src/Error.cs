/// <summary>
/// Base class of NetworkMgr; the manager keeps its sessions itself, so the base adds no members.
/// </summary>
public class Error
{
}
