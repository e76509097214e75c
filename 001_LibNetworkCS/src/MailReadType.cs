
public enum MailReadType : byte
{
    Recv			= 0,		// 메일 받음
    Done			= 1,		// 메일 읽음 & 보상 받음
    NotRecv			= 2,		// 메일 못받음(길드가입전 생성된 메일 등)
	
    /// <summary>
    /// Max is the count of read states (3), not a real state.
    /// </summary>
    Max				= 3,		// 최대값
}
