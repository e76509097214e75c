/// <summary>
/// Tutorial group. The base 7400 is TrGameStart plus TrGameTutorial (14) times TrStep.
/// </summary>
public enum SgTrGameTutorial : ushort
{
	eSgTrGameTutorialListReq = 7400,
	eSgTrGameTutorialListAck = 7401,

	eSgTrGameTutorialCompleteReq = 7402,
	eSgTrGameTutorialCompleteAck = 7403,

	/// <summary>
	/// Implicitly 7404.
	/// </summary>
	eSgTrGameTutorialMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_TUTORIAL_BEGIN = eSgTrGameTutorialListReq - 1,
	SG_TR_GAME_TUTORIAL_END = eSgTrGameTutorialMax + 1,
}
