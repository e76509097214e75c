/// <summary>
/// Chat type written into ChatData._Type.
/// </summary>
public class ChatDefine
{
	public const byte CHAT_TYPE_NORMAL = (byte)ChatType.Normal;
}
