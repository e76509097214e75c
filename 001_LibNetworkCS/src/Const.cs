/// <summary>
/// Fixed string field widths, in characters, of the chat, cash shop and donation requests.
/// </summary>
public class Const
{
	public const int CHAT_MSG_LEN = Global.g_uChatMsgBuffer;
	public const int MARKET_PRODUCT_ID_LEN = Global.g_uCashShopIDLength;
	public const int RECEIPT_LEN = Global.g_uCashShopReceiptLength;
	public const int WORKER_DONATE_MSG_MAX = Global.g_uGuildDonateReqMsgBuffer;
}
