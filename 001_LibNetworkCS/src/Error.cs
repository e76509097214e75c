/// <summary>
/// Base class of NetworkMgr; the manager keeps its sessions itself. GetString turns a server error
/// number into the key that TableStringError is looked up by.
/// </summary>
public class Error
{
    public string GetString(uint errorid)
    {
        return string.Format("ERROR_{0}", errorid);
    }
}
