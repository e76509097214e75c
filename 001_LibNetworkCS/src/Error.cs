using System.Collections.Generic;

/// <summary>
/// Base class of NetworkMgr; the manager keeps its sessions itself. GetString turns a server error
/// number into the key that TableStringError is looked up by: the name the receive handlers compare
/// for the numbers they act on, "ERROR_n" for the rest.
/// </summary>
public class Error
{
    static readonly Dictionary<uint, string> s_Names = new Dictionary<uint, string>
    {
        { 2, "eErrUser_Duplication" },          // the account logged in on another connection
        { 505, "eErrMail_AlreadyDeleted" },     // the mail to take is gone (taken, deleted or expired)
    };

    public string GetString(uint errorid)
    {
        string name;
        return s_Names.TryGetValue(errorid, out name) ? name : string.Format("ERROR_{0}", errorid);
    }
}
