/// <summary>
/// Creature list request 6700 and its reply 6701, with Max 6702.
/// </summary>
public enum SgTrGameCreature : ushort
{
	eSgTrGameCreatureListInfoReq = 6700,
	eSgTrGameCreatureListInfoAck,
    eSgTrGameCreatureMax,
};
