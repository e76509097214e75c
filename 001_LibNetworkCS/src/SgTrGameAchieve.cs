public enum SgTrGameAchieve : ushort
{
	/// <summary>
	/// Codes start at 7300 and count up implicitly; inserting a member shifts all later codes.
	/// </summary>
	eSgTrGameAchieveInfoAllReq = 7300,
	eSgTrGameAchieveInfoAllAck,
	eSgTrGameAchieveUpdateNtf,
	eSgTrGameAchieveCompleteReq,
	eSgTrGameAchieveCompleteAck,
	eSgTrGameAchieveDailyQuestAllReq,
	eSgTrGameAchieveDailyQuestAllAck,
	eSgTrGameAchieveDailyQuestUpdateNtf,
	eSgTrGameAchieveDailyQuestCompleteReq,
	eSgTrGameAchieveDailyQuestCompleteAck,
	eSgTrGameAchieveDailyQuestResetNtf,
    /// <summary>
    /// Max is one past the last code, 7311, and not a message.
    /// </summary>
    eSgTrGameAchieveMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_ACHIEVE_BEGIN = eSgTrGameAchieveInfoAllReq - 1,
	SG_TR_GAME_ACHIEVE_END = eSgTrGameAchieveMax + 1,
};
