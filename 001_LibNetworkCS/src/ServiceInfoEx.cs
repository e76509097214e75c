/*
 * Adds a path, a pending IP and a pending tick to ServiceInfo; the base constructor runs first and
 * builds the file objects, so they exist when this Clear reaches base.Clear.
 */
using System;

public class ServiceInfoEx : ServiceInfo
{
    public string Path;
    public string PendingIP;
    public Int32 PendingTick;
    public ServiceInfoEx() 
    {
        Clear();
    }
    new public void Clear() 
    {
        base.Clear();
        Path = string.Empty;
        PendingIP = string.Empty;
        PendingTick = 0;
    }
    public void CopyMember(ServiceInfoEx o) 
    {
        base.CopyMember(o);
        Path = o.Path;
        PendingIP = o.PendingIP;
        PendingTick = o.PendingTick;
    }
}
