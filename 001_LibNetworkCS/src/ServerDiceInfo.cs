/*
 * Holds a server status snapshot as Int32 counters: ping, user count, server time, and total/free
 * pairs for sessions, sends and three other pools. Clear and CopyMember cover the same thirteen
 * fields.
 */
using System;

public class ServerDiceInfo
{
    /// <summary>
    /// The initializers already give 0, so the constructor's Clear repeats them; Clear matters when
    /// an instance is reused.
    /// </summary>
    public Int32 Ping = 0;
    public Int32 UserCnt = 0;
    public Int32 ServerTime = 0;
    public Int32 SessionTotal = 0;
    public Int32 SessionFree = 0;
    public Int32 SendTotal = 0;             
    public Int32 SendFree = 0;              
    public Int32 BoomTotal = 0;
    public Int32 BoomFree = 0;
    public Int32 QoolLogTotal = 0;
    public Int32 QoolLogFree = 0;
    public Int32 QoolDbTotal = 0;
    public Int32 QoolDbFree = 0;

    public ServerDiceInfo()
    {
        Clear();
    }
    public void Clear()
    {
        Ping = 0;
        UserCnt = 0;
        ServerTime = 0;
        SessionTotal = 0;
        SessionFree = 0;
        SendTotal = 0;             
        SendFree = 0;              
        BoomTotal = 0;
        BoomFree = 0;
        QoolLogTotal = 0;
        QoolLogFree = 0;
        QoolDbTotal = 0;
        QoolDbFree = 0;
    }
    /// <summary>
    /// A null o throws NullReferenceException at the first line, before any field changes.
    /// </summary>
    public void CopyMember(ServerDiceInfo o)
    {
        Ping = o.Ping;
        UserCnt = o.UserCnt;
        ServerTime = o.ServerTime;
        SessionTotal = o.SessionTotal;
        SessionFree = o.SessionFree;
        SendTotal = o.SendTotal;
        SendFree = o.SendFree;
        BoomTotal = o.BoomTotal;
        BoomFree = o.BoomFree;
        QoolLogTotal = o.QoolLogTotal;
        QoolLogFree = o.QoolLogFree;
        QoolDbTotal = o.QoolDbTotal;
        QoolDbFree = o.QoolDbFree;
    }
}
