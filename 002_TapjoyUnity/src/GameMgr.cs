/*
 * Central singleton that holds the client's subsystem managers and exposes them through static
 * accessors. It also wires network transaction IDs to their handlers, drives startup preloading,
 * and handles restart, quit and error dialogs. Awake collects the managers as components on this
 * object and then copies the static game mode from _Mode. Most static accessors walk from
 * Singleton<GameMgr>.Instance through those fields and return null when a link in the chain is
 * missing. CreateReceive builds the packet dispatcher, whose IgnoreChecker defers to ProcMgr, and
 * installs DisplayPacketError to show NAKs. CoPreLoad must finish before play: it starts the
 * managers' preload coroutines and initialises ConnectionMgr only once IsPreLoadComplete sees
 * their flags set; the later coroutines script building, gathering and upgrading through network
 * sends and chat commands.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameMgr : Singleton<GameMgr>
{
    /// <summary>
    /// Backing field for OnChangeMoney. This class only stores the delegate and never invokes it,
    /// so firing it is up to other code that reads the property.
    /// </summary>
    private GameMgr.OnChangeMoneyDelegate _onChangeMoney;
    /// <summary>
    /// Backing field for OnChangeBattleStone, stored and returned as is; nothing in this class
    /// invokes it.
    /// </summary>
    private GameMgr.OnChangeBattleStoneDelegate _onChangeBattleStone;
    /// <summary>
    /// Backing field for OnDisconnected, stored and returned as is; nothing in this class invokes
    /// it.
    /// </summary>
    private GameMgr.OnDisconnectedDelegate _onDisconnected;
    [HideInInspector]
    public bool m_bDebug = true;
    [HideInInspector]
    public const string s_PackageVersion = "1";
    /// <summary>
    /// Mode chosen on the component in the scene. Awake copies it into the static _GameMode as its
    /// last step. IsPreLoadComplete reads this instance field directly to decide whether icons must
    /// finish preloading.
    /// </summary>
    public GameMode _Mode;
    [HideInInspector]
    public BuildSetting _BuildSetting;
    /// <summary>
    /// Created by the field initialiser, so it exists before Awake; Init is called on it only in
    /// game modes. RestartGame destroys this instance and replaces it with a freshly initialised
    /// one.
    /// </summary>
    private NetworkMgr _NetworkMgr = new NetworkMgr();
    private GameOption _GameOption;
    /// <summary>
    /// Also created by the field initialiser rather than in Awake, so the GameSetting accessor can
    /// return it as soon as the singleton instance exists.
    /// </summary>
    private GameSettingMgr _GameSettingMgr = new GameSettingMgr();
    /// <summary>
    /// This manager and the component managers below stay null until Awake assigns them. The static
    /// accessors check the instance and, in places, these fields before dereferencing, and return
    /// null instead.
    /// </summary>
    private UnityMgr _UnityMgr;
    private TableMgr _TableMgr;
    private ObjectMgr _ObjectMgr;
    private TerrainMgr _TerrainMgr;
    private EffectMgr _EffectMgr;
    private UIMgr _UIMgr;
    private SoundMgr _SoundMgr;
    private AuthMgr _AuthMgr;
    private ConnectionMgr _ConnectionMgr;
    private TutorialMgr _TutorialMgr;
    private IAPMgr _IAPMgr;
    private IndicatorMgr _IndicatorMgr;
    private ProcMgr _ProcMgr;
    private GameCommonInfo _GameCommon;
    [HideInInspector]
    public byte m_AccountAuth;
    [HideInInspector]
    public uint m_AccountCash;
    [HideInInspector]
    public bool m_bPreLoadDone;
    [HideInInspector]
    public bool m_bPreLoadError;
    [HideInInspector]
    public uint m_AccountRemainTime;
    [HideInInspector]
    public bool m_bContinue;
    [HideInInspector]
    public bool m_bBuildNext;
    /// <summary>
    /// Holds the structure IDs for which ClearGatherAll sent a gather-begin request. As a HashSet
    /// it ignores an ID that a repeated run adds again.
    /// </summary>
    public HashSet<ushort> m_CheatGatherID = new HashSet<ushort>();

    /// <summary>
    /// Builds a new dispatcher that maps transaction IDs to static ReceiveGame handlers, and
    /// returns it without storing it. Each call produces an independent table. The enum values are
    /// cast to ushort, so all groups share one key space inside the dispatcher.
    /// </summary>
    public ReceiveBase CreateReceive()
    {
        ReceiveBase receive = new ReceiveBase();
        // Every incoming ID is first offered to IgnoreChecker, which consults the current proc,
        // before the handler registered below for that ID is used.
        receive.SetIgnoreChecker(new ReceiveBase.IgnoreChecker(this.IgnoreChecker));
        // Nak and big-transaction transmit come from the SgTrDice group. The entries after them
        // use the SgTrGame* groups and are ordered roughly by subsystem.
        receive.AddEventReceive((ushort)SgTrDice.eCTrNak, ReceiveGame.Nak);
        receive.AddEventReceive((ushort)SgTrDice.eCTrTransmitBigTrReq, ReceiveGame.TranmitBigTr);
        receive.AddEventReceive((ushort)SgTrGameCommon.eSgTrGameCommonJsonAck, ReceiveGame.CommonJson);
        receive.AddEventReceive((ushort)SgTrGameCommon.eSgTrGameCommonErrorNtf, ReceiveGame.GameCommonErrorNtf);
        receive.AddEventReceive((ushort)SgTrGameAccount.eSgTrGameAccountLoginAck, ReceiveGame.AccountLogin);
        receive.AddEventReceive((ushort)SgTrGameAccount.eSgTrGameAccountPlayRaceSelectAck, ReceiveGame.AccountPlayRaceSelect);
        receive.AddEventReceive((ushort)SgTrGameAccount.eSgTrGameAccountAgreementAck, ReceiveGame.AccountAgreement);
        receive.AddEventReceive((ushort)SgTrGameAccount.eSgTrGameAccountSNSLoginAck, ReceiveGame.AccountSNSLogin);
        receive.AddEventReceive((ushort)SgTrGameAccount.eSgTrGameAccountSNSCheckAck, ReceiveGame.AccountSNSCheck);
        // CashShopBuy is registered here among the account entries; the other cash transactions
        // are registered after the battle group.
        receive.AddEventReceive((ushort)SgTrGameCash.eSgTrGameCashShopBuyAck, ReceiveGame.CashShopBuy);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcTotalInfoAck, ReceiveGame.PcTotalInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcListAck, ReceiveGame.PcList);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcCreateAck, ReceiveGame.PcCreate);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcDeleteAck, ReceiveGame.PcDelete);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcNameSetAck, ReceiveGame.PcNameSet);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcExpNtf, ReceiveGame.PcExp);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcLevelUpNtf, ReceiveGame.PcLevelUp);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcUpgradeNtf, ReceiveGame.PcUpgrade);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcUpgradeListNtf, ReceiveGame.PcUpgradeList);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcMoneyNtf, ReceiveGame.PcMoney);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcTrophyNtf, ReceiveGame.PcTrophy);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcRuneAck, ReceiveGame.PcRune);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcRankNtf, ReceiveGame.PcRank);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcRankRewardAck, ReceiveGame.PcRankReward);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcBattleStoneNtf, ReceiveGame.PcBattleStone);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcAttendanceAck, ReceiveGame.PcAttendance);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcRewardExistNtf, ReceiveGame.PcRewardExist);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcLeagueInfoAck, ReceiveGame.PcLeagueInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcRankRewardInfoAck, ReceiveGame.PcRankRewardInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcOccupationRewardInfoAck, ReceiveGame.PcOccupationRewardInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcUpdateNameNtf, ReceiveGame.PcUpdateName);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcSeasonInfoAck, ReceiveGame.PcSeasonInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcAncientItemNtf, ReceiveGame.PcAncientItem);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureInfoAck, ReceiveGame.StructureInfo);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureListInfoAck, ReceiveGame.StructureList);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureBuildStartAck, ReceiveGame.StructureBuildStart);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureBuildEndAck, ReceiveGame.StructureBuildEnd);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureBuildCancelAck, ReceiveGame.StructureBuildCancel);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureMoveAck, ReceiveGame.StructureMove);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureJobUpdateAck, ReceiveGame.StructureJobUpdate);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureJobNtf, ReceiveGame.StructureJob);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureStorageNtf, ReceiveGame.StructureStorage);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureUpgradeAck, ReceiveGame.StructureUpgrade);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGatherMoneyAck, ReceiveGame.StructureGatherMoney);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureLayoutInfoAck, ReceiveGame.StructureLayoutInfo);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureLayoutSelectAck, ReceiveGame.StructureLayoutSelect);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureLayoutSaveAck, ReceiveGame.StructureLayoutSave);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureLayoutCopyAck, ReceiveGame.StructureLayoutCopy);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureWorkerInfoNtf, ReceiveGame.StructureWorkerInfo);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureAddNtf, ReceiveGame.StructureAdd);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitInfoNtf, ReceiveGame.StructureGuildUnitInfo);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitInfoAllAck, ReceiveGame.StructureGuildUnitInfoAll);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitRequestNtf, ReceiveGame.StructureGuildUnitRequest);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitDonateNtf, ReceiveGame.StructureGuildUnitDonate);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildUnitRemoveAck, ReceiveGame.StructureGuildUnitRemove);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureGuildBuffInfoAck, ReceiveGame.StructureGuildBuffInfo);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureSwapAck, ReceiveGame.StructureSwap);
        receive.AddEventReceive((ushort)SgTrGameStructure.eSgTrGameStructureDestoryAck, ReceiveGame.StructureDestory);
        receive.AddEventReceive((ushort)SgTrGameWorkerObj.eSgTrGameWorkerObjListAck, ReceiveGame.WorkerObjList);
        receive.AddEventReceive((ushort)SgTrGameWorkerObj.eSgTrGameWorkerObjUpdateNty, ReceiveGame.WorkerObjUpdate);
        receive.AddEventReceive((ushort)SgTrGameItem.eSgTrGameItemListInfoAck, ReceiveGame.ItemListInfo);
        receive.AddEventReceive((ushort)SgTrGameShop.eSgTrGameShopOpenAck, ReceiveGame.ShopOpen);
        receive.AddEventReceive((ushort)SgTrGameShop.eSgTrGameShopUpdateAck, ReceiveGame.ShopUpdate);
        receive.AddEventReceive((ushort)SgTrGameShop.eSgTrGameShopBuyAck, ReceiveGame.ShopBuy);
        receive.AddEventReceive((ushort)SgTrGameShop.eSgTrGameShopOpenFreeBoxAck, ReceiveGame.OpenFreeBox);
        receive.AddEventReceive((ushort)SgTrGameShop.eSgTrGameShopFreeBoxInfoAck, ReceiveGame.FreeBoxInfo);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveInfoAllAck, ReceiveGame.AchieveInfoAll);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveUpdateNtf, ReceiveGame.AchieveUpdate);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveCompleteAck, ReceiveGame.AchieveComplete);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveDailyQuestAllAck, ReceiveGame.DailyQuestAll);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveDailyQuestUpdateNtf, ReceiveGame.DailyQuestUpdate);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveDailyQuestCompleteAck, ReceiveGame.DailyQuestComplete);
        receive.AddEventReceive((ushort)SgTrGameAchieve.eSgTrGameAchieveDailyQuestResetNtf, ReceiveGame.DailyQuestReset);
        receive.AddEventReceive((ushort)SgTrGameMail.eSgTrGameMailListInfoAck, ReceiveGame.MailListInfo);
        receive.AddEventReceive((ushort)SgTrGameMail.eSgTrGameMailArriveNtf, ReceiveGame.MailArrive);
        receive.AddEventReceive((ushort)SgTrGameMail.eSgTrGameMailReceiptAck, ReceiveGame.MailReceipt);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildInfoAck, ReceiveGame.GuildInfo);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildCreateAck, ReceiveGame.GuildCreate);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildDeleteAck, ReceiveGame.GuildDelete);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildSearchAck, ReceiveGame.GuildSearch);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildMemberListAck, ReceiveGame.GuildMemberList);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildModifyInfoNtf, ReceiveGame.GuildModifyInfo);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildJoinAck, ReceiveGame.GuildJoin);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildJoinQListAck, ReceiveGame.GuildJoinQList);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildJoinQResponseNtf, ReceiveGame.GuildJoinQResponse);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildOutAck, ReceiveGame.GuildOut);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildKickoutAck, ReceiveGame.GuildKickout);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildMemberInfoNtf, ReceiveGame.GuildMemberInfo);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildUpgradeAck, ReceiveGame.GuildUpgrade);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildHistoryAllAck, ReceiveGame.GuildHistoryAll);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildHistoryNtf, ReceiveGame.GuildHistory);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildModifyInfoNtf, ReceiveGame.GuildModifyInfo);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildMedalAck, ReceiveGame.GuildMedal);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildMedalGiftNtf, ReceiveGame.GuildMedalGift);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildPointAck, ReceiveGame.GuildPoint);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildLvUpNtf, ReceiveGame.GuildLvUp);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildUpdateNameNtf, ReceiveGame.GuildUpdateName);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildNoticeNtf, ReceiveGame.GuildNotice);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildNoticeEditStartAck, ReceiveGame.GuildEditStart);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildNoticeEditCancelAck, ReceiveGame.GuildEditCancel);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildNoticeSetAck, ReceiveGame.GuildEditSet);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildBattleShareListAck, ReceiveGame.GuildBattleShareList);
        receive.AddEventReceive((ushort)SgTrGameEvent.eSgTrGameEventListAck, ReceiveGame.EventList);
        receive.AddEventReceive((ushort)SgTrGameEvent.eSgTrGameEventInfoNtf, ReceiveGame.EventInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleTargetListAck, ReceiveGame.BattleTargetList);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleSearchTargetAck, ReceiveGame.BattleSearchTarget);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleScoutTargetAck, ReceiveGame.BattleScoutTarget);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleScoutEndAck, ReceiveGame.BattleScoutEnd);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleVisitAck, ReceiveGame.BattleVisit);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleReadyAck, ReceiveGame.BattleReady);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleHashCodeNtf, ReceiveGame.BattleHashCode);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleStartAck, ReceiveGame.BattleStart);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleEndAck, ReceiveGame.BattleEnd);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleHistoryListAck, ReceiveGame.BattleHistoryList);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleHistoryAck, ReceiveGame.BattleHistory);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleHistoryShareNtf, ReceiveGame.BattleHistoryShare);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleOccupationInfoAck, ReceiveGame.BattleOccupationInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleOccupationInfoAllAck, ReceiveGame.BattleOccupationInfoAll);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleOccupationEventAck, ReceiveGame.BattleOccupationEvent);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleOccupationInvasionAck, ReceiveGame.BattleOccupationInvasion);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleOccupationCollectAck, ReceiveGame.BattleOccupationCollect);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleDefenceInfoAck, ReceiveGame.BattleDefenceInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleDefenceEventAck, ReceiveGame.BattleDefenceEvent);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleReplayAck, ReceiveGame.BattleReplay);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleEventAck, ReceiveGame.BattleEvent);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleSearchInfoAck, ReceiveGame.BattleSearchInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleReportHackAck, ReceiveGame.BattleReportHack);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleTargetListBuffAck, ReceiveGame.BattleTargetListBuff);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattlePvPRewardAck, ReceiveGame.BattlePvPReward);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleSingleRaidInfoAck, ReceiveGame.BattleSingleRaidInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleDamageObjectSaveAck, ReceiveGame.BattleDamageObjectSave);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleSingleRaidGiveUpAck, ReceiveGame.BattleSingleRaidGiveUp);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleDamageObjectListNtf, ReceiveGame.BattleDamageObjectList);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleRelayInfoAck, ReceiveGame.BattleRelayInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleStairInfoAck, ReceiveGame.BattleStairInfo);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleAnceintDifficultyAck, ReceiveGame.BattleAnceintDifficulty);
        receive.AddEventReceive((ushort)SgTrGameBattle.eSgTrGameBattleAncientInfoAck, ReceiveGame.BattleAncientInfo);
        receive.AddEventReceive((ushort)SgTrGameCash.eSgTrGameCashUpdateNtf, ReceiveGame.CashUpdate);
        receive.AddEventReceive((ushort)SgTrGameCash.eSgTrGameCashShopCategoryAck, ReceiveGame.CashShopCategory);
        receive.AddEventReceive((ushort)SgTrGameCash.eSgTrGameCashShopInfoAck, ReceiveGame.CashShopInfo);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroListAck, ReceiveGame.HeroList);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroBuyAck, ReceiveGame.HeroBuy);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroMainSetAck, ReceiveGame.HeroMainSet);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroAttackSetAck, ReceiveGame.HeroAttackSet);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroDefenceSetAck, ReceiveGame.HeroDefenceSet);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroUpdateNtf, ReceiveGame.HeroUpdate);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroBuyPieceAck, ReceiveGame.HeroBuyPiece);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroRevivalStartAck, ReceiveGame.HeroRevivalStart);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroRevivalEndAck, ReceiveGame.HeroRevivalEnd);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroRevivalCancelAck, ReceiveGame.HeroRevivalCancel);
        receive.AddEventReceive((ushort)SgTrGameHero.eSgTrGameHeroLevelUpAck, ReceiveGame.HeroLevelUp);
        receive.AddEventReceive((ushort)SgTrGameChat.eSgTrGameChatAck, ReceiveGame.Chat);
        receive.AddEventReceive((ushort)SgTrGameChat.eSgTrGameChatChannelMoveAck, ReceiveGame.ChatChannelMove);
        receive.AddEventReceive((ushort)SgTrGameChat.eSgTrGameChatGuildAck, ReceiveGame.ChatGuild);
        receive.AddEventReceive((ushort)SgTrGameChat.eSgTrGameChatGuildListAck, ReceiveGame.ChatGuildList);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherBeginAck, ReceiveGame.GatherBegin);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherEndAck, ReceiveGame.GatherEnd);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherCancelAck, ReceiveGame.GatherCancel);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherSpawnSlotAllAck, ReceiveGame.GatherSpawnSlotAll);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherSpawnAck, ReceiveGame.GatherSpawn);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateInfoAck, ReceiveGame.WorkerDonateInfo);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherUniqueCreatureInfoAck, ReceiveGame.UniqueCreatureInfo);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateRequestAck, ReceiveGame.WorkerDonateRequest);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateRequestCancelAck, ReceiveGame.WorkerDonateRequestCancel);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateAck, ReceiveGame.WorkerDonate);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherUniqueCreatureUpdateNtf, ReceiveGame.UniqueCreatureUpdate);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateEndAck, ReceiveGame.WorkerDonateEnd);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherWorkerDonateCancelAck, ReceiveGame.WorkerDonateCancel);
        receive.AddEventReceive((ushort)SgTrGameGather.eSgTrGameGatherUniqueCreatureExtinctAck, ReceiveGame.UniqueCreatureExtinct);
        receive.AddEventReceive((ushort)SgTrGameRanking.eSgTrGameRankingPcAck, ReceiveGame.RankingPc);
        receive.AddEventReceive((ushort)SgTrGameRanking.eSgTrGameRankingGuildAck, ReceiveGame.RankingGuild);
        receive.AddEventReceive((ushort)SgTrGameTutorial.eSgTrGameTutorialListAck, ReceiveGame.TutorialList);
        receive.AddEventReceive((ushort)SgTrGameTutorial.eSgTrGameTutorialCompleteAck, ReceiveGame.TutorialComplete);
        receive.AddEventReceive((ushort)SgTrGameService.eSgTrGameServiceCouponUseAck, ReceiveGame.ServiceCouponUse);
        receive.AddEventReceive((ushort)SgTrGameService.eSgTrGameServiceAliveAck, ReceiveGame.ServiceAlive);
        receive.AddEventReceive((ushort)SgTrGameService.eSgTrGameServiceNoticeNtf, ReceiveGame.ServiceNotice);
        receive.AddEventReceive((ushort)SgTrGameService.eSgTrGameContentsSwitchNtf, ReceiveGame.ContentsSwitch);
        receive.AddEventReceive((ushort)SgTrGameService.eSgTrGameReportBattleReplayAck, ReceiveGame.ReportBattleReplay);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarStateNtf, ReceiveGame.GuildWarState);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarParticipateChangeAck, ReceiveGame.GuildWarParticipateChange);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarApplyAck, ReceiveGame.GuildWarApply);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarApplyCancelAck, ReceiveGame.ApplyCancel);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarFieldInfoAck, ReceiveGame.GuildWarFieldInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarReadyOurMemberAck, ReceiveGame.GuildWarReadyOurMember);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarReadyEnemyMemberAck, ReceiveGame.GuildWarReadyEnemyMember);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarUnitSupportInfoAck, ReceiveGame.GuildWarUnitSupportInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarUnitSupportAck, ReceiveGame.GuildWarUnitSupport);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarUnitSupportNtf, ReceiveGame.GuildWarUnitSupportNtf);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarUnitRemoveAck, ReceiveGame.GuildWarUnitRemove);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarProgressEmemyMemberAck, ReceiveGame.GuildWarProgressEmemyMember);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarHistoryAck, ReceiveGame.GuildWarHistory);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarBattleHistoryAck, ReceiveGame.GuildWarBattleHistory);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarResultAck, ReceiveGame.GuildWarResult);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarProgressOurMemberAck, ReceiveGame.GuildWarProgressOurMember);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarWinRewardInfoAck, ReceiveGame.GuildWarWinRewardInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarBattleUnderAttackNtf, ReceiveGame.GuildWarUnderAttack);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarRewardInfoNtf, ReceiveGame.GuildWarRewardInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildWar.eSgTrGameGuildWarRewardReceiveAck, ReceiveGame.GuildWarRewardReceive);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidStateNtf, ReceiveGame.GuildRaidStateNtf);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidFieldAck, ReceiveGame.GuildRaidField);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidBattleUnderAttackNtf, ReceiveGame.GuildRaidBattleUnderAttack);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidMemoInfoAck, ReceiveGame.GuildRaidMemoInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidMemoModifyAck, ReceiveGame.GuildRaidMemoModify);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidHistoryAck, ReceiveGame.GuildRaidHistory);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidBattleHistoryAck, ReceiveGame.GuildRaidBattleHistory);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidRewardInfoAck, ReceiveGame.GuildRaidRewardInfo);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidRewardReceiveAck, ReceiveGame.GuildRaidRewardReceive);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidRecordAck, ReceiveGame.GuildRaidRecord);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidStatsAck, ReceiveGame.GuildRaidStats);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidMarkingSetAck, ReceiveGame.GuildRaidMarkingSet);
        receive.AddEventReceive((ushort)SgTrGameGuildRaid.eSgTrGameGuildRaidMarkingGetAck, ReceiveGame.GuildRaidMarkingGet);
        receive.AddEventReceive((ushort)SgTrGameHeroRequest.eSgTrGameHeroRequestListNtf, ReceiveGame.HeroRequestList);
        receive.AddEventReceive((ushort)SgTrGameHeroRequest.eSgTrGameHeroRequestExAck, ReceiveGame.HeroRequestEx);
        receive.AddEventReceive((ushort)SgTrGameHeroRequest.eSgTrGameHeroRequestStartAck, ReceiveGame.HeroRequestStart);
        receive.AddEventReceive((ushort)SgTrGameHeroRequest.eSgTrGameHeroRequestCancelAck, ReceiveGame.HeroRequestCancel);
        receive.AddEventReceive((ushort)SgTrGameHeroRequest.eSgTrGameHeroRequestRewardReceiveAck, ReceiveGame.HeroRequestRewardReceive);
        // Buff, attendance-event and logout entries use the SgTrGamePc group again, separately
        // from the PC entries registered earlier.
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcBuffListAck, ReceiveGame.PcBuffList);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcBuffStartNtf, ReceiveGame.PcBuffStart);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcBuffDeleteNtf, ReceiveGame.PcBuffDelete);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcAttendanceEventInfoAck, ReceiveGame.PcAttendanceEventInfo);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcAttendanceEventRewardAck, ReceiveGame.PcAttendanceEventReward);
        receive.AddEventReceive((ushort)SgTrGamePc.eSgTrGamePcLogOutAck, ReceiveGame.PcLogOut);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyApplyAck, ReceiveGame.GuildBattleFriendlyApply);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyCancelAck, ReceiveGame.GuildBattleFriendlyCancel);
        receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildBattleFriendlyChatInfoAck, ReceiveGame.GuildBattleFriendlyChatInfo);
        // Installs DisplayPacketError only when the static hook is empty. Repeated CreateReceive
        // calls therefore do not add it again, so one NAK shows one message. If other code has
        // already placed a handler, that handler is left in place and this one is not added.
        if (ReceiveGame.m_onDiaplay == null)
            ReceiveGame.m_onDiaplay += new ReceiveGame.OnNakDiaplay(this.DisplayPacketError);
        return receive;
    }

    /// <summary>
    /// Returns true for IDs the current proc does not allow according to ProcMgr.IsAllowPacket, so
    /// the dispatcher can skip them. _ProcMgr is dereferenced directly, which requires Awake to
    /// have run before any packet is checked.
    /// </summary>
    public bool IgnoreChecker(ushort id)
    {
        return !this._ProcMgr.IsAllowPacket(id);
    }

    /// <summary>
    /// A plain property rather than an event. A caller's += reads the delegate, combines it and
    /// writes it back, while a plain = replaces every earlier subscriber.
    /// </summary>
    public GameMgr.OnChangeMoneyDelegate OnChangeMoney
    {
        get
        {
            return this._onChangeMoney;
        }
        set
        {
            this._onChangeMoney = value;
        }
    }

    public GameMgr.OnChangeBattleStoneDelegate OnChangeBattleStone
    {
        get
        {
            return this._onChangeBattleStone;
        }
        set
        {
            this._onChangeBattleStone = value;
        }
    }

    public GameMgr.OnDisconnectedDelegate OnDisconnected
    {
        get
        {
            return this._onDisconnected;
        }
        set
        {
            this._onDisconnected = value;
        }
    }

    /// <summary>
    /// Returns null when no GameMgr instance exists. Otherwise it returns the UnityMgr assigned in
    /// Awake, which is still null before Awake runs.
    /// </summary>
    public static UnityMgr Unity
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr;
        }
    }

    /// <summary>
    /// Static copy of the mode, written at the end of Awake. IsGameMode and the per-mode accessors
    /// such as Pc, Build and Battle switch on it, so before that write they see the enum's default
    /// value.
    /// </summary>
    public static GameMode _GameMode { get; set; }

    /// <summary>
    /// Checks both the singleton and its UnityMgr, so callers get null instead of an exception
    /// during early startup. Notification and Resource below use the same two-level guard.
    /// </summary>
    public static InputMgr Input
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._InputMgr;
        }
    }

    public static NotificationMgr Notification
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._NotificationMgr;
        }
    }

    public static ResourceMgr Resource
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._ResourceMgr;
        }
    }

    /// <summary>
    /// Three-level guard through GameMgr, UnityMgr and ResourceMgr. The icon manager is reached
    /// through ResourceMgr, not held directly by GameMgr.
    /// </summary>
    public static IconMgr Icon
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null || Singleton<GameMgr>.Instance._UnityMgr._ResourceMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._ResourceMgr.m_IconMgr;
        }
    }

    public static WebViewMgr WebView
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null || Singleton<GameMgr>.Instance._UnityMgr._WebViewMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._WebViewMgr;
        }
    }

    public static PerformanceMgr Perfomance
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null || Singleton<GameMgr>.Instance._UnityMgr._PerformanceMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UnityMgr._PerformanceMgr;
        }
    }

    public static GameOption GameOption
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._GameOption;
        }
    }

    /// <summary>
    /// Calls GetOption on every access instead of caching the result. It yields null when the
    /// singleton or its GameOption component is missing.
    /// </summary>
    public static GameOptionJson.Option InGameOption
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._GameOption == null)
                return null;
            return Singleton<GameMgr>.Instance._GameOption.GetOption();
        }
    }

    public static GameSettingMgr GameSetting
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._GameSettingMgr;
        }
    }

    public static NetworkMgr Network
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._NetworkMgr;
        }
    }

    public static ConnectionMgr Connection
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._ConnectionMgr;
        }
    }

    public static ObjectMgr Object
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._ObjectMgr;
        }
    }

    /// <summary>
    /// Reaches the selector through ObjectMgr, so it stays null until Awake has assigned
    /// _ObjectMgr.
    /// </summary>
    public static Selector ObjectSelector
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ObjectMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ObjectMgr.m_Selector;
        }
    }

    public static TerrainMgr Terrain
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._TerrainMgr;
        }
    }

    public static EffectMgr Effect
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._EffectMgr;
        }
    }

    public static UIMgr UI
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._UIMgr;
        }
    }

    /// <summary>
    /// MessageMgr lives on UIMgr. LateUpdate and DisplayPacketError go through this accessor, and
    /// LateUpdate checks it for null first.
    /// </summary>
    public static MessageMgr Message
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UIMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._UIMgr.m_MessageMgr;
        }
    }

    public static SoundMgr Sound
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._SoundMgr;
        }
    }

    public static AuthMgr Auth
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._AuthMgr;
        }
    }

    public static TutorialMgr Tutorial
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._TutorialMgr;
        }
    }

    public static IAPMgr IAP
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._IAPMgr;
        }
    }

    public static IndicatorMgr Indicator
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._UnityMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._IndicatorMgr;
        }
    }

    public static ProcMgr Proc
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr;
        }
    }

    /// <summary>
    /// Login, race-create, game and tool-character procs are all owned by ProcMgr. These accessors
    /// return null when ProcMgr is not yet assigned.
    /// </summary>
    public static ProcLogin ProcLogin
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ProcMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr.LoginProc;
        }
    }

    public static ProcRaceCreate ProcRaceCreate
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ProcMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr.RaceCreateProc;
        }
    }

    public static ProcGame ProcGame
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ProcMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr.GameProc;
        }
    }

    public static ProcToolCharacter ProcToolCharacter
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ProcMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr.ToolCharacterProc;
        }
    }

    /// <summary>
    /// The loading manager is owned by ProcMgr. Update calls IsDone on it each frame in game modes.
    /// </summary>
    public static LoadingMgr Loading
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null || Singleton<GameMgr>.Instance._ProcMgr == null)
                return null;
            return Singleton<GameMgr>.Instance._ProcMgr._LoadingMgr;
        }
    }

    /// <summary>
    /// Picks the proc that owns the per-PC managers from the static mode: Game and Sample read
    /// ProcGame, ToolCharacter reads ProcToolCharacter, and any other mode gives null. Example:
    /// with _GameMode set to Sample and no game proc created yet, ProcGame is null, so the result
    /// is null.
    /// </summary>
    public static PcMgr Pc
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._PcMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._PcMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._PcMgr;
            }
            return null;
        }
    }

    /// <summary>
    /// Evaluates Pc twice, running the mode switch and proc lookup both times. It returns null
    /// whenever Pc is null.
    /// </summary>
    public static PcOwnMgr PcOwn
    {
        get
        {
            return null == GameMgr.Pc ? null : GameMgr.Pc._PcOwnMgr;
        }
    }

    public static PcOtherMgr PcOther
    {
        get
        {
            return null == GameMgr.Pc ? null : GameMgr.Pc._PcOtherMgr;
        }
    }

    public static MoneyMgr Money
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._MoneyMgr;
                case GameMode.Sample:
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._MoneyMgr;
            }
            return null;
        }
    }

    /// <summary>
    /// Same mode dispatch as Pc: Game and Sample read the manager from ProcGame, ToolCharacter
    /// reads it from ProcToolCharacter, and other modes give null. Skill, Gather, Worker, Battle,
    /// Guild and Event below follow this pattern.
    /// </summary>
    public static BuildMgr Build
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._BuildMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._BuildMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._BuildMgr;
            }
            return null;
        }
    }

    public static SkillMgr Skill
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._SkillMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._SkillMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._SkillMgr;
            }
            return null;
        }
    }

    public static GatherMgr Gather
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._GatherMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._GatherMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._GatherMgr;
            }
            return null;
        }
    }

    public static WorkerMgr Worker
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._WorkerMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._WorkerMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._WorkerMgr;
            }
            return null;
        }
    }

    public static BattleMgr Battle
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._BattleMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._BattleMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._BattleMgr;
            }
            return null;
        }
    }

    public static GuildMgr Guild
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._GuildMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._GuildMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._GuildMgr;
            }
            return null;
        }
    }

    public static EventMgr Event
    {
        get
        {
            switch (GameMgr._GameMode)
            {
                case GameMode.Game:
                    return null == GameMgr.ProcGame ? null : ProcGame._EventMgr;
                case GameMode.Sample:
                    return null == GameMgr.ProcGame ? null : ProcGame._EventMgr;
                case GameMode.ToolCharacter:
                    return null == GameMgr.ProcToolCharacter ? null : ProcToolCharacter._EventMgr;
            }
            return null;
        }
    }

    /// <summary>
    /// The explicit cast only makes the null literal's type match the return type; the result is
    /// null without a singleton.
    /// </summary>
    public static GameCommonInfo GameCommon
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return (GameCommonInfo) null;
            return Singleton<GameMgr>.Instance._GameCommon;
        }
    }

    /// <summary>
    /// Returns null only when the singleton is missing. The table accessors that follow dereference
    /// _TableMgr without checking it, so they need Awake to have assigned it.
    /// </summary>
    public static TableMgr Table
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr;
        }
    }

    public static TableBuiltInString TableBuiltInString
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBuiltInString;
        }
    }

    public static TableLocalize TableLocalize
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableLocalize;
        }
    }

    public static TableStringError TableStringError
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableStringError;
        }
    }

    public static TableStringBan TableStringBan
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableStringBan;
        }
    }

    public static TableSupportLanguage TableSupportLanguage
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSupportLanguage;
        }
    }

    public static TableShape TableShape
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableShape;
        }
    }

    public static TableObject TableObject
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableObject;
        }
    }

    public static TableObjectLvStat TableObjectLvStat
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableObjectLvStat;
        }
    }

    public static TableSoundCreature TableSoundCreature
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSoundCreature;
        }
    }

    public static TableSoundStructure TableSoundStructure
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSoundStructure;
        }
    }

    public static TableSoundRaceSkill TableSoundRaceSkill
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSoundRaceSkill;
        }
    }

    public static TableSkill TableSkill
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSkill;
        }
    }

    public static TableSkillValue TableSkillValue
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableSkillValue;
        }
    }

    public static TableMap TableMap
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableMap;
        }
    }

    public static TableReward TableReward
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableReward;
        }
    }

    public static TableClientSetting TableClientSetting
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableClientSetting;
        }
    }

    public static TableRace TableRace
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableRace;
        }
    }

    public static TablePcLvUp TablePcLvUp
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TablePcLvUp;
        }
    }

    public static TableBattleOccupation TableBattleOccupation
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleOccupation;
        }
    }

    public static TableBattleOccupationHall TableBattleOccupationHall
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleOccupationHall;
        }
    }

    public static TableBattleOccupationInvasion TableBattleOccupationInvasion
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleOccupationInvasion;
        }
    }

    public static TableBattleIntrusionEvent TableBattleIntrusionEvent
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleIntrusionEvent;
        }
    }

    public static TableBattleSingleRaid TableBattleSingleRaid
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleSingleRaid;
        }
    }

    public static TableBattleRelay TableBattleRelay
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleRelay;
        }
    }

    public static TableBattleStair TableBattleStair
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleStair;
        }
    }

    public static TableBattleDefence TableBattleDefence
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleDefence;
        }
    }

    public static TableBattleDefenceWave TableBattleDefenceWave
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleDefenceWave;
        }
    }

    public static TableBattleDefenceWaveShip TableBattleDefenceWaveShip
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleDefenceWaveShip;
        }
    }

    public static TableBattleRival TableBattleRival
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleRival;
        }
    }

    public static TableDialog TableDialog
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableDialog;
        }
    }

    public static TableRandomBox TableRandomBox
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableRandomBox;
        }
    }

    public static TableGBStructure TableGBStructure
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGBStructure;
        }
    }

    public static TableGlobalBuff TableGlobalBuff
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGlobalBuff;
        }
    }

    /// <summary>
    /// Written with an if statement instead of the conditional operator, but it behaves like the
    /// neighbouring table accessors.
    /// </summary>
    public static TableObjectAI TableObjectAI
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._TableMgr._TableObjectAI;
        }
    }

    public static TableAchieve TableAchieve
    {
        get
        {
            if (Singleton<GameMgr>.Instance == null)
                return null;
            return Singleton<GameMgr>.Instance._TableMgr._TableAchieve;
        }
    }

    public static TableAttendance TableAttendance
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableAttendance;
        }
    }

    public static TableMail TableMail
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableMail;
        }
    }

    public static TableGuildLvUp TableGuildLvUp
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGuildLvUp;
        }
    }

    public static TableGuildBuff TableGuildBuff
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGuildBuff;
        }
    }

    public static TableGuildRaid TableGuildRaid
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGuildRaid;
        }
    }

    public static TableGuildRaidBase TableGuildRaidBase
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableGuildRaidBase;
        }
    }

    public static TableTutorial TableTutorial
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableTutorial;
        }
    }

    public static TableBullet TableBullet
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBullet;
        }
    }

    public static TableHeroPieceShop TableHeroPieceShop
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableHeroPieceShop;
        }
    }

    public static TableHeroRequest TableHeroRequest
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableHeroRequest;
        }
    }

    public static TablePcHallLv TablePcHallLv
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TablePcHallLv;
        }
    }

    public static TableBattleAncient TableBattleAncient
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleAncient;
        }
    }

    public static TableBattleAncientBase TableBattleAncientBase
    {
        get
        {
            return Singleton<GameMgr>.Instance == null ? null : Singleton<GameMgr>.Instance._TableMgr._TableBattleAncientBase;
        }
    }

    public string AccountReason { get; set; }

    /// <summary>
    /// Runs once when the component is created. The order matters because later steps read earlier
    /// results, and the static mode is published last.
    /// </summary>
    private void Awake()
    {
        // Logging is initialised first so that this Awake message and the managers created below
        // can log.
        LogMgr.Init();
        LogMgr.Message("GameMgr::Awake", "Awake");
        // Keeps this object, and every manager component attached to it, alive across scene loads;
        // the static accessors depend on that.
        UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        this._BuildSetting = UtilGameObject.GetComponentForce<BuildSetting>(this.gameObject);
        GameObject gameObject = GameObject.Find("BuildSetting");
        // Uses Unity's bool conversion as an existence test. When no "BuildSetting" object is in
        // the scene, the values already on this object's own BuildSetting component stay in
        // effect.
        if ((bool) gameObject)
        {
            BuildSetting component = gameObject.GetComponent<BuildSetting>();
            this._BuildSetting.m_BuildServerType = component.m_BuildServerType;
            this._BuildSetting.m_StreamingAssets = component.m_StreamingAssets;
            this._BuildSetting.m_StreamingAssetsTables = component.m_StreamingAssetsTables;
            this._BuildSetting.m_BuildTime = component.m_BuildTime;
            this._BuildSetting.m_PublisherType = component.m_PublisherType;
        }
        // For the Stove publisher, looks up the SDK's listener object by name and creates it if it
        // is absent. It then makes sure a StoveSDKListener component is attached, so a second
        // Awake reuses the same object.
        if (this._BuildSetting.m_PublisherType == PublisherType.Stove)
        {
            GameObject root = GameObject.Find(StoveSDK.ListenerObjectName);
            if (null == root)
                root = new GameObject(StoveSDK.ListenerObjectName);
            UtilGameObject.GetComponentForce<StoveSDKListener>(root);
        }
        // The network layer is initialised only in game modes. IsGameMode reads the static
        // _GameMode, which this Awake has not yet overwritten from _Mode at this point.
        if (GameMgr.IsGameMode())
            this._NetworkMgr.Init();
        // Each manager is fetched or attached as a component on this same object through
        // GetComponentForce, and kept in its field for the static accessors.
        this._GameOption = UtilGameObject.GetComponentForce<GameOption>(this.gameObject);
        this._UnityMgr = UtilGameObject.GetComponentForce<UnityMgr>(this.gameObject);
        this._TableMgr = UtilGameObject.GetComponentForce<TableMgr>(this.gameObject);
        this._ObjectMgr = UtilGameObject.GetComponentForce<ObjectMgr>(this.gameObject);
        this._TerrainMgr = UtilGameObject.GetComponentForce<TerrainMgr>(this.gameObject);
        this._EffectMgr = UtilGameObject.GetComponentForce<EffectMgr>(this.gameObject);
        this._UIMgr = UtilGameObject.GetComponentForce<UIMgr>(this.gameObject);
        this._SoundMgr = UtilGameObject.GetComponentForce<SoundMgr>(this.gameObject);
        this._AuthMgr = UtilGameObject.GetComponentForce<AuthMgr>(this.gameObject);
        this._ConnectionMgr = UtilGameObject.GetComponentForce<ConnectionMgr>(this.gameObject);
        this._TutorialMgr = UtilGameObject.GetComponentForce<TutorialMgr>(this.gameObject);
        this._IAPMgr = UtilGameObject.GetComponentForce<IAPMgr>(this.gameObject);
        this._IndicatorMgr = UtilGameObject.GetComponentForce<IndicatorMgr>(this.gameObject);
        // The indicator is switched on only for the Stove publisher; for other publishers this
        // line leaves m_bUse unchanged.
        if (this._BuildSetting.m_PublisherType == PublisherType.Stove)
            this._IndicatorMgr.m_bUse = true;
        this._ProcMgr = UtilGameObject.GetComponentForce<ProcMgr>(this.gameObject);
        this._GameCommon = UtilGameObject.GetComponentForce<GameCommonInfo>(this.gameObject);
        // Written last, once all managers are assigned; from here on IsGameMode and the per-mode
        // accessors use this value.
        GameMgr._GameMode = this._Mode;
    }

    /// <summary>
    /// Runs after every Awake, so UnityMgr and its _ReportCrash already exist when the crash-report
    /// metadata is filled in.
    /// </summary>
    private void Start()
    {
        LogMgr.Message("GameMgr::Start", "Start");
        // The three numbers are formatted with dots, giving the string "0.3.11".
        this._UnityMgr._ReportCrash.NetLibVersion = string.Format("{0}.{1}.{2}", (object) 0U, (object) 3U, (object) 11U);
        GameObject gameObject = GameObject.Find("BuildSetting");
        if (null != gameObject)
        {
            BuildSetting component = gameObject.GetComponent<BuildSetting>();
            // Reads the scene's "BuildSetting" object directly rather than _BuildSetting. When its
            // build time is empty, the current date in short form is used instead. The publisher
            // enum is stored by its name.
            this._UnityMgr._ReportCrash.AppBuildTime = string.IsNullOrEmpty(component.m_BuildTime) ? System.DateTime.Now.ToShortDateString() : component.m_BuildTime;
            this._UnityMgr._ReportCrash.Publisher = component.m_PublisherType.ToString();
        }
    }

    /// <summary>
    /// Only game modes initialised a network connection, so cleanup is skipped in other modes.
    /// ConnectionMgr is cleared before NetworkMgr is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (GameMgr.IsGameMode())
        {
            if (null != this._ConnectionMgr)
                this._ConnectionMgr.Clear();
            if (this._NetworkMgr != null)
                this._NetworkMgr.Destroy();
        }
        LogMgr.Message("GameMgr::OnDestroy", "OnDestroy");
    }

    /// <summary>
    /// In game modes this only flags that a disconnect is under way. In other modes it releases the
    /// tool character's target object and its copied assets.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (GameMgr.IsGameMode())
        {
            this._ConnectionMgr.IsDisconnecting = true;
        }
        else
        {
            this._ProcMgr.ToolCharacterProc.SetTargetObject(null, true);
            this._ProcMgr.ToolCharacterProc.ClearAllCopiedAssets();
        }
    }

    /// <summary>
    /// Pumps the network only in a game mode, once loading is done and the NT_GAME connection is
    /// up. The checks short-circuit left to right, so the later ones are not evaluated outside game
    /// modes.
    /// </summary>
    private void Update()
    {
        if (!GameMgr.IsGameMode() || !GameMgr.Loading.IsDone() || !this._NetworkMgr.IsConnected(global::NetType.NT_GAME))
            return;
        this._NetworkMgr.Update();
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this returns unless all three hold: game mode, a
    /// platform of Android, WindowsEditor or WindowsPlayer, and Escape pressed this frame. Example:
    /// Escape on an iOS device returns here.
    /// </summary>
    private void LateUpdate()
    {
        if (!GameMgr.IsGameMode() || Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.WindowsPlayer || !UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            return;
        // Escape is ignored on the login proc and while a tutorial is playing.
        if (GameMgr.Proc.CurrentProcType == ProcBase.Type.Login || GameMgr.Tutorial.IsPlayTutorial())
            return;
        // Escape is handled in order: first an open message box is closed. Failing that,
        // UI.CheckBack may consume it. Only when neither applies does the publisher-specific quit
        // flow run.
        if (GameMgr.Message != null && GameMgr.Message.IsMessageBox())
            GameMgr.Message.CloseMessageBoxUI();
        else if (null == GameMgr.UI || !GameMgr.UI.CheckBack())
        {
            // Basic shows the quit prompt. Stove opens the user-center web page when auth is
            // initialised and logged in, and shows the prompt otherwise. Other publisher types do
            // nothing on Escape.
            switch (GameMgr.Auth.ActivatedAuthType)
            {
                case PublisherType.Basic:
                    this.ShowQuitMsgBox();
                    break;
                case PublisherType.Stove:
                    if (GameMgr.Auth.Initialized && GameMgr.Auth.LoggedIn)
                    {
                        GameMgr.WebView.ShowWebPage(new object[1]
            {
              (object) StoveSDK.StoveLaunchUI.UserCenter
            });
                        break;
                    }
                    this.ShowQuitMsgBox();
                    break;
            }
        }
    }

    /// <summary>
    /// Two paths depend on m_bPreLoadDone. The first load starts six preload coroutines and calls
    /// funcLoadComplete when done. A later call reloads only tables, objects and the font, then
    /// restarts the game without calling funcLoadComplete.
    /// </summary>
    public IEnumerator CoPreLoad(GameMgr.LoadComplete funcLoadComplete = null)
    {
        if (!this.m_bPreLoadDone)
        {
            this.m_bPreLoadDone = false;
            this.m_bPreLoadError = false;
            ProcLogin login = GameMgr.ProcLogin;
            int idx = 0;
            // Shows init state message 0 on the login proc. ProcLogin is dereferenced directly, so
            // this coroutine needs the login proc to exist.
            login.SetInitStateMsg(idx++);
            // The preloads run concurrently as separate coroutines on this object. Each one sets
            // the preloaded flag that IsPreLoadComplete reads.
            this.StartCoroutine(this._TableMgr.CoPreLoad());
            this.StartCoroutine(this._ObjectMgr.CoPreLoad());
            this.StartCoroutine(this._EffectMgr.CoPreLoad());
            this.StartCoroutine(this._SoundMgr.CoPreLoad());
            this.StartCoroutine(this._UnityMgr._ResourceMgr.m_IconMgr.CoPreLoad());
            this.StartCoroutine(this._UnityMgr._ResourceMgr.CoLoadDefaultFont());
            // Yields one frame before polling so the coroutines just started can make progress.
            yield return (object)null;
            // Polls once per frame with no timeout. If any flag stays false, this coroutine waits
            // indefinitely and the steps below never run.
            while (!this.IsPreLoadComplete())
                yield return (object)null;
            // The connection layer, localization refresh and HUD positions run only after all
            // preloads finish, because they need the loaded tables and resources.
            this._ConnectionMgr.Init();
            this.UpdateLocalization();
            this._UIMgr.InitHUDPos();
            if (funcLoadComplete != null)
                funcLoadComplete();
        }
        else
        {
            // On reload, effect, sound and icon preloads are not restarted. The completion check
            // below therefore depends on their flags still being set from the first load.
            this.m_bPreLoadError = false;
            ProcLogin login = GameMgr.ProcLogin;
            int idx = 0;
            login.SetInitStateMsg(idx++);
            this.StartCoroutine(this._TableMgr.CoPreLoad());
            this.StartCoroutine(this._ObjectMgr.CoPreLoad());
            this.StartCoroutine(this._UnityMgr._ResourceMgr.CoLoadDefaultFont());
            yield return (object)null;
            while (!this.IsPreLoadComplete())
                yield return (object)null;
            this._ConnectionMgr.Init();
            // This is UnityMgr's RestartGame, reached through the Unity accessor, not RestartGame
            // in this class.
            GameMgr.Unity.RestartGame();
            this.UpdateLocalization();
            this._UIMgr.InitHUDPos();
        }
        // Reached at the end of both paths, so any later call takes the reload path.
        this.m_bPreLoadDone = true;
    }

    /// <summary>
    /// Tool variant that works only on the first call. A second call does nothing and does not call
    /// funcLoadComplete. It shows no login messages and does not initialise ConnectionMgr.
    /// </summary>
    public IEnumerator CoPreLoadTool(GameMgr.LoadComplete funcLoadComplete = null)
    {
        if (!this.m_bPreLoadDone)
        {
            this.m_bPreLoadDone = false;
            this.StartCoroutine(this._TableMgr.CoPreLoad());
            this.StartCoroutine(this._ObjectMgr.CoPreLoad());
            this.StartCoroutine(this._EffectMgr.CoPreLoad());
            this.StartCoroutine(this._SoundMgr.CoPreLoad());
            // Starts polling without an initial frame yield. IsPreLoadComplete also needs
            // m_FontDefault, which this coroutine does not load itself.
            while (!this.IsPreLoadComplete())
                yield return (object)null;
            if (funcLoadComplete != null)
                funcLoadComplete();
            this.m_bPreLoadDone = true;
        }
    }

    /// <summary>
    /// Returns true only when every required preload flag is set, checking the cheapest-to-fail
    /// items first.
    /// </summary>
    private bool IsPreLoadComplete()
    {
        // Parsed as (Game && icons not loaded) || font missing. Icons are required only when _Mode
        // is Game, but a default font is required in every mode. Example: in Sample mode with the
        // font loaded and icons still loading, this check passes.
        if (this._Mode == GameMode.Game && !this._UnityMgr._ResourceMgr.m_IconMgr.m_bPreLoaded || !(bool) this._UnityMgr._ResourceMgr.m_FontDefault)
            return false;
        if (!GameMgr.Sound.m_bPreLoaded)
            return false;
        if (!GameMgr.Effect.m_bPreLoaded)
            return false;
        if (!GameMgr.Object.m_bPreLoaded)
            return false;
        return GameMgr.Table.m_bPreLoaded;
    }

    private void UpdateLocalization()
    {
        // Passes the current Localization.language and the "UI Root" object found by name. If that
        // object is absent, Find yields null.
        UI.UpdateLocalization(Localization.language, GameObject.Find("UI Root"), true);
    }

    /// <summary>
    /// Matches the OnNakDiaplay signature so it can serve as the hook installed by CreateReceive.
    /// It resolves SymNo to an error key, looks the key up in the error string table, and presents
    /// it according to the row's Type.
    /// </summary>
    public void DisplayPacketError(ushort tr, uint SymNo)
    {
        string error = ReceiveGame.GetError(SymNo);
        TableStringErrorData data = GameMgr.TableStringError.Get(error);
        // A key with no table row is only written to the log as the raw key.
        if (data == null)
        {
            Debug.Log((object)error);
        }
        else
        {
            // Message shows a notice toast, MessageOnlyLog writes the localized text to the log
            // only, and MessageBox opens a modal box. Any other Type value shows nothing.
            switch ((ReceiveGame.NakType) data.Type)
            {
                case ReceiveGame.NakType.Message:
                    GameMgr.Message.NoticeMessageUI(UIMgr.GetString(data.Message, new object[0]));
                    break;
                case ReceiveGame.NakType.MessageOnlyLog:
                    Debug.Log((object) UIMgr.GetString(data.Message, new object[0]));
                    break;
                case ReceiveGame.NakType.MessageBox:
                    string titleKey = data.TitleKey;
                    // Rows without a title key fall back to the generic error title key.
                    if (string.IsNullOrEmpty(titleKey))
                        titleKey = "MSG_BOX_TITLE_ERROR";
                    MessageBox.Param param1 = new MessageBox.Param(UIMgr.GetString(titleKey, new object[0]), UIMgr.GetString(data.Message, new object[0]), (MessageBox.CBFunc) null, MessageBox.MsgBoxStyle.Default, false);
                    // Background clicks and the close button are both disabled, so the single
                    // button added below is the only way out.
                    param1.DontCloseByBGClick = true;
                    param1.HideCloseButton = true;
                    // OnOK selects what the single button does: quit, close all UI, or open the
                    // app store URL. Any other value gives a button with no callback, which just
                    // closes the box.
                    switch ((ReceiveGame.NakMessageBoxOnOK) data.OnOK)
                    {
                        case ReceiveGame.NakMessageBoxOnOK.GameQuit:
                            param1 += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_QuitGame), string.Empty, (object[]) null, true);
                            break;
                        case ReceiveGame.NakMessageBoxOnOK.CloseAllUI:
                            param1 += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_CloseAllUI), string.Empty, (object[]) null, true);
                            break;
                        case ReceiveGame.NakMessageBoxOnOK.GoToAppstore:
                            param1 += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_GoToAppStore), string.Empty, (object[]) null, true);
                            break;
                        default:
                            param1 += new MessageBox.ButtonInfo((MessageBox.CBFunc) null, string.Empty, (object[]) null, true);
                            break;
                    }
                    GameMgr.Message.MessageBoxUI(param1, false, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Game and Sample count as game modes; ToolCharacter and any other value do not. Network init,
    /// cleanup, per-frame pumping and Escape handling are gated on this check.
    /// </summary>
    public static bool IsGameMode()
    {
        switch (GameMgr._GameMode)
        {
            case GameMode.Game:
            case GameMode.Sample:
                return true;
            default:
                return false;
        }
    }

    private void MsgCB_CloseAllUI(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.UI.CloseOpenedUI(false, true);
    }

    /// <summary>
    /// The first button quits the application. The second has no callback, so it only closes the
    /// box.
    /// </summary>
    private void ShowQuitMsgBox()
    {
        MessageBox.Param param = new MessageBox.Param("MSG_QUIT_TITLE", "MSG_QUIT_GAME", (MessageBox.CBFunc) null, MessageBox.MsgBoxStyle.Default, false);
        param += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_QuitGame), string.Empty, (object[]) null, true);
        param += new MessageBox.ButtonInfo((MessageBox.CBFunc) null, string.Empty, (object[]) null, true);
        GameMgr.Message.MessageBoxUI(param, false, true);
    }

    /// <summary>
    /// Resets the network, then returns to login by one of three routes, chosen by the current
    /// proc.
    /// </summary>
    public void RestartGame()
    {
        Debug.Log((object) "Game is restarting.");
        // Logs the current stack trace so the log shows which caller triggered the restart.
        Debug.Log((object) System.Environment.StackTrace);
        if (this._NetworkMgr != null)
        {
            // Connection callbacks are unregistered before the old NetworkMgr is destroyed and
            // replaced by a freshly initialised one.
            GameMgr.Connection.UnregisterFunc();
            this._NetworkMgr.Destroy();
            this._NetworkMgr = new NetworkMgr();
            this._NetworkMgr.Init();
        }
        // With no current proc, the restart stops after the network reset.
        if (null == GameMgr.Proc.CurrentProc)
        {
            Debug.Log((object) "Proc.CurrentProc is null!!!");
            return;
        }
        // On the login proc no disconnect is started; the login proc is sent back to its
        // PublisherInit step instead.
        if (GameMgr.Proc.CurrentProcType == ProcBase.Type.Login)
        {
            GameMgr.ProcLogin.SetNextStep(ProcLogin.Step.PublisherInit, true);
            return;
        }
        // In the game proc, a logout is sent before disconnecting. The bool conversion is Unity's
        // existence test on the proc object.
        if (GameMgr.Proc.CurrentProcType == ProcBase.Type.Game && (bool) GameMgr.ProcGame)
            GameMgr.ProcGame.PcLogOut();
        // The current proc type is passed along as the callback parameter, but DisconnectCallBack
        // ignores its parameter and reserves the login proc in every case.
        GameMgr.Connection.StartDisconnect(new ConnectionMgr.DisconnectCB(this.DisconnectCallBack), new object[1]
    {
      (object) GameMgr.Proc.CurrentProcType
    });
    }

    public void DisconnectCallBack(object[] _param = null)
    {
        GameMgr.Proc.ReserveNextProc<ProcLogin>(ProcBase.Type.Login);
    }

    /// <summary>
    /// Clears the multiple-login flag before restarting, and reaches RestartGame through the
    /// singleton instance rather than this.
    /// </summary>
    public void MsgCB_RestartGame(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        GameMgr.Connection.IsMultipleLogin = false;
        Singleton<GameMgr>.Instance.RestartGame();
    }

    public void MsgCB_QuitGame(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Application.Quit();
    }

    public void MsgCB_GoToAppStore(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        Application.OpenURL(GameMgr.Connection.AppstoreURL);
    }

    /// <summary>
    /// Tears down in-game state. It does nothing unless a game proc exists, and each step is
    /// guarded by its own manager being present.
    /// </summary>
    public void ClearGame()
    {
        if (!(bool) GameMgr.ProcGame)
            return;
        if ((bool) GameMgr.Build)
            GameMgr.Build.CancelBuild();
        // Battle start and end callbacks are cleared before any battle is ended further down.
        if (GameMgr.ProcGame.m_OnBattleStart != null)
            GameMgr.ProcGame.m_OnBattleStart = null;
        if (GameMgr.ProcGame.m_OnBattleEnd != null)
            GameMgr.ProcGame.m_OnBattleEnd = null;
        if ((bool) GameMgr.Battle && GameMgr.Battle.m_eKind != BattleMgr.BattleKind.None)
        {
            // For a scout battle, the server is told the scout ended, but only while the NT_GAME
            // connection is up. Every battle kind other than None is then ended locally.
            if (GameMgr.Network.IsConnected(NetType.NT_GAME) && GameMgr.Battle.m_eKind == BattleMgr.BattleKind.Scout)
                GameMgr.Network.SendBattleScoutEnd(NetType.NT_GAME);
            // RecvBattleEnd runs as a coroutine on this object, so it continues after ClearGame
            // returns.
            this.StartCoroutine(GameMgr.Battle.RecvBattleEnd(null));
        }
        if (GameMgr.PcOwn != null)
            GameMgr.PcOwn.RemoveAll();
        // Uses Unity's overloaded == comparison; Gather.Clear is the last step.
        if (!(GameMgr.Gather != null))
            return;
        GameMgr.Gather.Clear();
    }

    /// <summary>
    /// True only when the current proc is a ProcGame, tested with an as-cast; it is false when
    /// there is no current proc.
    /// </summary>
    public bool IsGameProcMode()
    {
        if (null == this._ProcMgr.CurrentProc)
            return false;
        return (this._ProcMgr.CurrentProc as ProcGame) != null;
    }

    /// <summary>
    /// Asks the game proc whether it is in the given step. This works even when another proc is
    /// current, as long as GameProc exists.
    /// </summary>
    public bool IsGameProcMode(ProcGame.Step step)
    {
        if (null != this._ProcMgr.GameProc)
            return this._ProcMgr.GameProc.IsMode(step);
        return false;
    }

    /// <summary>
    /// Random.Range with int bounds returns 0 to 99, so the result is true for `percent` of the 100
    /// values. Example: 30 gives true when the roll is 0 to 29. Values of 0 or below give false,
    /// and 100 or above give true.
    /// </summary>
    public bool Probability(int percent)
    {
        if (UnityEngine.Random.Range(0, 100) < percent)
            return true;
        return false;
    }

    /// <summary>
    /// Gathers on every loaded structure of kind 12 at once. It first sums their cash-equivalent
    /// times into one /PcCash chat command, then sends a gather begin for each, 0.1 s apart.
    /// </summary>
    public IEnumerator ClearGatherAll()
    {
        LogMgr.Message("GameMgr::ClearGatherAll", "ClearGatherAll Start");
        // Waits one second before reading the structure dictionary.
        yield return (object) new WaitForSeconds(1f);
        List<GlobalType.Tuple<ushort, uint>> gatherTimes = new List<GlobalType.Tuple<ushort, uint>>();
        TableObjectLvStatData lvStat = null;
        Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator iter = GameMgr.PcOwn.DicStructure.GetEnumerator();
        while (iter.MoveNext())
        {
            // Skips structures that are not loaded yet or whose table Kind is not 12.
            if (!iter.Current.Value.m_bLoad || iter.Current.Value.m_ObjectBase.m_Table.Kind != (ushort) 12)
                continue;
            // The level-stat row key is the template ID plus the level. Example: TID 5000 at level
            // 3 reads row 5003.
            lvStat = GameMgr.TableObjectLvStat.Get((uint) (iter.Current.Value.m_StructureInfo._TID + iter.Current.Value.m_StructureInfo._Lv));
            uint itemCash = 0U;
            uint time = 0U;
            // The build time from the row serves as both time values and as the worker duration,
            // with the row's money and worker requirements.
            MoneyMgr.ResourceParam resourceParam = new MoneyMgr.ResourceParam() { Money = new MoneyMgr.MoneyParam(lvStat.ReqMoney.ToArray()), Time = new MoneyMgr.TimeParam(lvStat.BuildTime, lvStat.BuildTime), Worker = new MoneyMgr.WorkerParam(lvStat.ReqWorker, lvStat.BuildTime) };
            // Only the out time is kept for each structure; itemCash is discarded.
            GameMgr.Money.GetNeedCashAmount(resourceParam, out itemCash, out time);
            gatherTimes.Add(new GlobalType.Tuple<ushort, uint>(iter.Current.Value.m_StructureInfo._ID, time));
        }
        // Each uint is widened to long for Sum, and the total is cast back to uint. Example: times
        // of 600 and 1200 give 1800.
        uint totalTime = (uint) gatherTimes.Sum(x => (long) x.Second);
        // With that example, the chat text sent is "/PcCash 0 1800", tagged with the system
        // language cast to ushort.
        GameMgr.Network.SendChat(NetType.NT_GAME, (ushort) Application.systemLanguage, string.Format("/PcCash {0} {1}", (object) "0", (object) totalTime.ToString()));
        for (int i = 0; i < gatherTimes.Count; ++i)
        {
            // Each gather begin uses the level-stat row left over from the last loop iteration for
            // the worker number. The structure ID is then recorded in m_CheatGatherID.
            GameMgr.Network.SendGatherBegin(NetType.NT_GAME, gatherTimes[i].First, (byte) 3, GameMgr.Worker.GetDoWorkerNo(lvStat.BuildTime, (byte) 8));
            this.m_CheatGatherID.Add(gatherTimes[i].First);
            yield return (object) new WaitForSeconds(0.1f);
        }
        LogMgr.Message("GameMgr::ClearGatherAll", "ClearGatherAll End");
    }

    /// <summary>
    /// Sends a /PcCash command with 9999999, then repeats passes. Each pass builds everything
    /// buildable and upgrades at most one eligible structure. It stops after a pass that upgrades
    /// nothing.
    /// </summary>
    public IEnumerator LevelUpForceAll()
    {
        LogMgr.Message("GameMgr::LevelUpForceAll", "LevelUpForceAll Start");
        GameMgr.Network.SendChat(NetType.NT_GAME, (ushort) Application.systemLanguage, string.Format("/PcCash {0} {1}", (object) "0", (object) "9999999"));
        yield return (object) new WaitForSeconds(1f);
        while (true)
        {
            bool bAction = false;
            // Waits for the whole build coroutine before scanning for upgrades.
            yield return (object) this.StartCoroutine(this.BuildStructureForceAll());
            // A fresh enumerator each pass picks up structures added by the build step.
            Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator iter = GameMgr.PcOwn.DicStructure.GetEnumerator();
            while (iter.MoveNext())
            {
                // Waits frame by frame until each structure has loaded before inspecting it.
                while (!iter.Current.Value.m_bLoad)
                    yield return (object) null;
                // Hall, gather and mine structures are excluded from these upgrades.
                if (iter.Current.Value.m_ObjectBase.IsHallStructure() || iter.Current.Value.m_ObjectBase.IsGatherStructure() || iter.Current.Value.m_ObjectBase.IsMineStructure())
                    continue;
                // The return value is discarded; the check below reads m_eUpgradeFalseReason
                // instead.
                iter.Current.Value.m_ObjectBase.IsUpgradeable();
                // A structure is skipped if any of these six reason bits is set. Other reason bits
                // do not block the upgrade request.
                if (BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughPcLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughHallLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.Working) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.AlreadyMaxLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotSupportUpgrade) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NewStructure))
                    continue;
                // Only the first eligible structure is upgraded per pass; the break restarts the
                // scan after the delay below.
                GameMgr.Network.SendStructureUpgrade(NetType.NT_GAME, iter.Current.Value.m_ObjectBase.m_StructureInfo._ID, (byte) 3);
                LogMgr.Message("GameMgr::LevelUpForceAll", "LevelUpForceAll OK");
                bAction = true;
                break;
            }
            // A pass with no upgrade ends the loop; otherwise it waits 0.5 s before the next pass.
            if (!bAction)
                break;
            yield return (object) new WaitForSeconds(0.5f);
        }
        LogMgr.Message("GameMgr::LevelUpForceAll", "LevelUpForceAll Done");
    }

    /// <summary>
    /// Raises the hall step by step. After the initial cash command and one LevelUpForce pass, each
    /// round upgrades the hall, waits 3 s, builds what became available and upgrades the other
    /// structures.
    /// </summary>
    public IEnumerator LevelUpForceAll_SBS()
    {
        LogMgr.Message("GameMgr::LevelUpForceAll_SBS", "Start");
        GameMgr.Network.SendChat(NetType.NT_GAME, (ushort) Application.systemLanguage, string.Format("/PcCash {0} {1}", (object) "0", (object) "9999999"));
        yield return (object) new WaitForSeconds(1f);
        yield return (object) this.StartCoroutine(this.LevelUpForce());
        while (true)
        {
            StructureBase hall = GameMgr.PcOwn.GetHallStructure();
            ushort hallLevel = hall.m_StructureInfo._Lv;
            // The loop ends only when the hall level read from PcOwn reaches 20. Example: at level
            // 18, one more round is sent and the level is read again.
            if (hallLevel >= 20)
                break;
            GameMgr.Network.SendStructureUpgrade(NetType.NT_GAME, hall.m_StructureInfo._ID, (byte) 3);
            yield return (object) new WaitForSeconds(3f);
            yield return (object) this.StartCoroutine(this.BuildStructureForceAll());
            yield return (object) this.StartCoroutine(this.LevelUpForce());
        }
        LogMgr.Message("GameMgr::LevelUpForceAll_SBS", "Done");
    }

    /// <summary>
    /// Same pass loop as LevelUpForceAll but without the cash command. The hall level is captured
    /// once at the start and only used in the log messages.
    /// </summary>
    public IEnumerator LevelUpForce()
    {
        ushort uHallLevel = GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall);
        LogMgr.Message("GameMgr::LevelUpForce - HallLv" + uHallLevel.ToString(), "LevelUpForceAll Done");
        while (true)
        {
            bool bAction = false;
            yield return (object)this.StartCoroutine(this.BuildStructureForceAll());
            Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator iter = GameMgr.PcOwn.DicStructure.GetEnumerator();
            while (iter.MoveNext())
            {
                while (!iter.Current.Value.m_bLoad)
                    yield return (object)null;
                if (iter.Current.Value.m_ObjectBase.IsHallStructure() || iter.Current.Value.m_ObjectBase.IsGatherStructure() || iter.Current.Value.m_ObjectBase.IsMineStructure())
                    continue;
                iter.Current.Value.m_ObjectBase.IsUpgradeable();
                if (BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughPcLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughHallLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.Working) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.AlreadyMaxLevel) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotSupportUpgrade) || BitMask.IsSet<StructureBase.UpgradeFalseReason>(iter.Current.Value.m_ObjectBase.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NewStructure))
                    continue;
                GameMgr.Network.SendStructureUpgrade(NetType.NT_GAME, iter.Current.Value.m_ObjectBase.m_StructureInfo._ID, (byte) 3);
                LogMgr.Message("GameMgr::LevelUpForceAll", "LevelUpForceAll OK");
                bAction = true;
                break;
            }
            if (!bAction)
                break;
            else
                yield return (object) new WaitForSeconds(0.5f);
        }
        LogMgr.Message("GameMgr::LevelUpForce - HallLv" + uHallLevel.ToString(), "LevelUpForceAll Done");
    }

    /// <summary>
    /// Builds every structure that PcOwn reports as buildable. It repeats until a pass finds none,
    /// waiting on the two handshake flags for each build.
    /// </summary>
    public IEnumerator BuildStructureForceAll()
    {
        LogMgr.Message("GameMgr::BuildStructureForceAll", "BuildStructureForceAll Start");
        while (true)
        {
            bool bAction = false;
            // Structure counts are recomputed before asking which templates are buildable, so the
            // list reflects builds from the previous pass.
            GameMgr.PcOwn.InitStructureCount();
            List<uint> TIDs;
            GameMgr.PcOwn.GetBuildableStructureList(out TIDs);
            foreach (uint current in TIDs)
            {
                // Both flags are cleared before each build. Without something outside this class
                // setting them true, the wait loops below never finish.
                this.m_bContinue = false;
                this.m_bBuildNext = false;
                // 65535 is passed as-is as the second argument.
                GameMgr.Build.BuildReadyStructure(current, (ushort) 65535);
                yield return (object)new WaitForSeconds(0.5f);
                while (!this.m_bContinue)
                    yield return (object)null;
                // The build is placed first and then checked with argument 3, in that order; the
                // coroutine then waits for m_bBuildNext before the next template.
                GameMgr.Build.MoveStructureComplete(true);
                GameMgr.Build.CheckBuildStructure(3);
                while (!this.m_bBuildNext)
                    yield return (object)null;
                bAction = true;
            }
            // A pass with no buildable templates ends the loop; otherwise it waits 0.5 s and asks
            // again.
            if (!bAction)
                break;
            else
                yield return (object)new WaitForSeconds(0.5f);
        }
        LogMgr.Message("GameMgr::BuildStructureForceAll", "BuildStructureForceAll Done");
    }

    /// <summary>
    /// Quits the application only when the button carries ChatType.NOTICE_SERVER. Any other type,
    /// or no parameters at all, closes the box without further action.
    /// </summary>
    private void MsgCB_NoticeMsgBoxConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if (_param == null)
            return;
        ChatType chatType = ChatType.Search;
        object[] objArray;
        // Reads the first object attached to the button. The type stays at the Search default when
        // the entry is missing or null.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out objArray) && objArray[0] != null)
            chatType = (ChatType) objArray[0];
        if (chatType != ChatType.NOTICE_SERVER)
            return;
        this.MsgCB_QuitGame(_param);
    }

    /// <summary>
    /// ParseNoticeMsg may rewrite data._Message through ref. When it returns false, no box is
    /// shown.
    /// </summary>
    public void ProcessNoticeMsgBox(ChatData data)
    {
        if (!ChatUI.ParseNoticeMsg(ref data._Message))
            return;
        MessageBox.Param param = new MessageBox.Param(data._Name, string.Empty, (MessageBox.CBFunc) null, MessageBox.MsgBoxStyle.Default, false);
        // The chat type is attached to the button so that MsgCB_NoticeMsgBoxConfirm can decide
        // whether to quit.
        param += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_NoticeMsgBoxConfirm), string.Empty, new object[1]
        {
      (object) data._Type
        }, true);
        GameMgr.Message.MessageBoxUI(param, false, true);
        // The notice text is set after the box is opened, using the message as rewritten by
        // ParseNoticeMsg.
        GameMgr.Message.SetNoticeMessageText(data._Message);
    }

    /// <summary>
    /// Callback type that CoPreLoad and CoPreLoadTool invoke once their first full preload
    /// completes.
    /// </summary>
    public delegate void LoadComplete();

    public delegate void OnChangeMoneyDelegate();

    public delegate void OnChangeBattleStoneDelegate();

    public delegate void OnDisconnectedDelegate();
}
