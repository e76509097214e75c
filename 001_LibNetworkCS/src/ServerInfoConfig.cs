using System;

public class ServerInfoConfig
{
    public ServerInfoConfig () { }

    //에러때문에 const를 static으로 변경합니다.
    public static Int16 g_StarterPort = 8899;
    public static Int16 g_GamePort = 8888;

    public static Int32 g_StarterBacklog = 10;
    
	// UDP의 최대수	: 65535
	// TCP의 최대수	: 65495
    public static Int32 g_BufferSize = 20480;				// 서버정보 전체 보내는 패킷에 대해서는 동적으로 늘림

    public static Int32 g_ServerInfoMAX = 10;
    public static Int32 g_NameSize = Global.g_uNameBuffer;
    public static Int32 g_IPSize = Global.g_uIPv4Length;
    /// <summary>
    /// 4*3 + 17*2 + 16 + 2*2 = 66 bytes. Static fields start up in the order written, so g_NameSize
    /// and g_IPSize must stay above this line.
    /// </summary>
    public static Int32 g_ServerInfoSize = sizeof(Int32) * 3 + g_NameSize * 2 + g_IPSize + sizeof(Int16) * 2;

}
