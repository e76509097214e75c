public enum SgTrGameItem : ushort
{
	/// <summary>
	/// Codes start at 6900; Max is 6902 and not a message.
	/// </summary>
	eSgTrGameItemListInfoReq = 6900,
	eSgTrGameItemListInfoAck,
    eSgTrGameItemMax,
};
