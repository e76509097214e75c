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
	eSgTrGameTutorialMax
}
