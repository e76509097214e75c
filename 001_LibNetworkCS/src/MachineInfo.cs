/*
 * Holds CPU, memory and network receive and send figures and formats them as three text lines.
 */
using System;

public class MachineInfo
{
    public Int32 CPU;
    public Int32 Memory;
    public Int32 Recv;
    public Int32 Sent;
    public MachineInfo() 
    {
        Clear();
    }
    public void Clear() 
    {
        CPU = 0;
        Memory = 0;
        Recv = 0;
        Sent = 0;
    }
    public void CopyMember(MachineInfo o) 
    {
        CPU = o.CPU;
        Memory = o.Memory;
        Recv = o.Recv;
        Sent = o.Sent;
    }
    public override string ToString()
    {
        // For CPU 12, Memory 512, Recv 3, Sent 4 this gives "CPU : 12%", "Memory : 512MB" and
        // "Network : 3KB Recv, 4KB Sent" on separate lines.
        return string.Format("CPU : {0}%\nMemory : {1}MB\nNetwork : {2}KB Recv, {3}KB Sent", CPU, Memory, Recv, Sent);
    }
}
