/// <summary>
/// Quest message codes 7200–7203 as request/acknowledge pairs; eSgTrGameQuestMax follows implicitly
/// at 7204.
/// </summary>
public enum SgTrGameQuest : ushort
{
	eSgTrGameQuestListInfoReq = 7200,
	eSgTrGameQuestListInfoAck = 7201,

    eSgTrGameQuestInfoReq = 7202,
    eSgTrGameQuestInfoAck = 7203,

	eSgTrGameQuestMax
}
