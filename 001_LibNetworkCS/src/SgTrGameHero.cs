/// <summary>
/// Hero message codes from 7900 in Req/Ack pairs, with UpdateNtf at 7916 as the only notification.
/// The values are implicit, so Max comes to 7927.
/// </summary>
public enum SgTrGameHero : ushort
{
	eSgTrGameHeroListReq = 7900,
	eSgTrGameHeroListAck,
	eSgTrGameHeroBuyReq,
	eSgTrGameHeroBuyAck,
	eSgTrGameHeroSkillUpReq,
	eSgTrGameHeroSkillUpAck,
	eSgTrGameHeroBuySpReq,
	eSgTrGameHeroBuySpAck,
	eSgTrGameHeroInitializeSpReq,
	eSgTrGameHeroInitializeSpAck,
	eSgTrGameHeroAttackSetReq,
	eSgTrGameHeroAttackSetAck,
	eSgTrGameHeroDefenceSetReq,
	eSgTrGameHeroDefenceSetAck,
	eSgTrGameHeroMainSetReq,
	eSgTrGameHeroMainSetAck,
	eSgTrGameHeroUpdateNtf,
	eSgTrGameHeroBuyPieceReq,
	eSgTrGameHeroBuyPieceAck,
	eSgTrGameHeroRevivalStartReq,
	eSgTrGameHeroRevivalStartAck,
	eSgTrGameHeroRevivalEndReq,
	eSgTrGameHeroRevivalEndAck,
	eSgTrGameHeroRevivalCancelReq,
	eSgTrGameHeroRevivalCancelAck,
	eSgTrGameHeroLevelUpReq,
	eSgTrGameHeroLevelUpAck,
    eSgTrGameHeroMax,

	// Range markers the client uses to name the codes of this group (BEGIN + 1 .. END - 1).
	SG_TR_GAME_HERO_BEGIN = eSgTrGameHeroListReq - 1,
	/// <summary>
	/// Max is 7927, so END is 7928 and BEGIN is 7899.
	/// </summary>
	SG_TR_GAME_HERO_END = eSgTrGameHeroMax + 1,
};
