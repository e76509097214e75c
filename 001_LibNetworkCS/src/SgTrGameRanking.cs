/// <summary>
/// Ranking group. The base 8200 is TrGameStart plus TrGameRanking (22) times TrStep.
/// </summary>
public enum SgTrGameRanking : ushort
{
    //Payload - Ranking
    eSgTrGameRankingPcReq = 8200,
    eSgTrGameRankingPcAck = 8201,
    eSgTrGameRankingPcRaceReq = 8202,
    eSgTrGameRankingPcRaceAck = 8203,
    eSgTrGameRankingGuildReq = 8204,
    eSgTrGameRankingGuildAck = 8205,

    /// <summary>
    /// Given explicitly, so it must be raised by hand when codes are added.
    /// </summary>
    eSgTrGameRankingMax = 8206,

    // Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
    SG_TR_GAME_RANKING_BEGIN = eSgTrGameRankingPcReq - 1,
    SG_TR_GAME_RANKING_END = eSgTrGameRankingMax + 1,
}
