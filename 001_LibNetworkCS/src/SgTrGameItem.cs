public enum SgTrGameItem : ushort
{
	/// <summary>
	/// Codes start at 6900; Max is 6902 and not a message.
	/// </summary>
	eSgTrGameItemListInfoReq = 6900,
	eSgTrGameItemListInfoAck,
    eSgTrGameItemMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_ITEM_BEGIN = eSgTrGameItemListInfoReq - 1,
	SG_TR_GAME_ITEM_END = eSgTrGameItemMax + 1,
};
