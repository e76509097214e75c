/// <summary>
/// Group indexes 0–26, with TrGameMax at 27; each shown group's codes start at 6000 + index × 100,
/// so TrGameStructure at 8 gives 6800.
/// </summary>
public enum TrGameType 
{
	TrGameCommon,

	TrGameAccount,
	TrGameEvent,
	TrGameService,
	TrGamePublisher,
	TrGamePc,
	TrGameObject,
	TrGameCreature,
	TrGameStructure,
	TrGameItem,
	TrGameShop,
	TrGameFriend,
	TrGameQuest,
	TrGameAchieve,
	TrGameTutorial,
	TrGameMail,
	TrGameGuild,
	TrGameBattle,
	TrGameCash,
	TrGameHero,
	TrGameChat,
	TrGameGather,
	TrGameRanking,
	TrGameGuildWar,		//길드워
	TrGameGuildRaid,
	TrGameWorkerObj,
	TrGameHeroRequest,
	TrGameMax
};

/// <summary>
/// TrServerMonitor at 3 gives 5000 + 300 = 5300, where SgTrManager starts.
/// </summary>
internal enum TrServerType 
{
	TrServerCommon = 0,
	TrSvrToSvr = 1,
	TrServerLog,
	TrServerMonitor
};
