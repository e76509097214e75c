// Kinds, flags and ids the screens and managers name in requests and in compares with table and server values.
global using DestinationType = ServerType;
global using SoldierState = HeroState;
global using GuildRaidType = GuildRaidBaseType;
global using MaterialResourceKind = MoneyType;
global using e_Position = NGUIUtil.UIAlign;
global using BaseManagerEvent = IndicatorBase;
global using CONTENTS_KEY_TYPE = SharedDefine.CONTENTS_KEY_TYPE;

// The session id a request is sent on (NetworkMgr.Send*'s first argument) under the names its callers give it:
// every one is the game server's session.
public enum ACHIEVETYPE { RECV_REWARD = (int)ServerType.Game }
public enum AncientReqIdType { StartBattle = (int)ServerType.Game }
public enum BattleOccupationInvadeReq { LocalTimeOver = (int)ServerType.Game }
public enum BattleRelayInfoType { REQUEST = (int)ServerType.Game }
public enum BattleSingleRaidInfoType { REQUEST = (int)ServerType.Game, GIVEUP = (int)ServerType.Game }
public enum BattleStairInfoType { REQUEST = (int)ServerType.Game }
public enum HeroObjetType { Defence = (int)ServerType.Game }
public enum HeroRevivalEndReq { TimeEnd = (int)ServerType.Game }
public enum MessageReceiptType { CLICK = (int)ServerType.Game }
public enum ReportType { Replay = (int)ServerType.Game }
public enum UnitTargetType { PlayerUnit = (int)ServerType.Game }
public enum eBattleAncientState { eEVENT = (int)ServerType.Game }
public enum PcRewardExistReq { ContentsEnd = (int)ServerType.Game }
public enum SendBattleDefenceEvent { INFO_REQUEST = (int)ServerType.Game }
public enum StructureDestoryReq { TimeRanOut = (int)ServerType.Game }
public enum ShopKind { TimeShop = (int)ServerType.Game }
public static class Network { public enum PacketContentsReq { OnceExec = (int)ServerType.Game } }
public static class SendStructureUpdateCmdKind { public const int UpOpt = (int)ServerType.Game; }
public static class SubGameServerSendProtocol { public const int CASHSHOP_BUY = (int)ServerType.Game; }
public static class GuildWarFieldType { public const int WAR = (int)ServerType.Game; }
public static class GuildWarMemberListType { public const int Request = (int)ServerType.Game; }

// Structure jobs: the race skill screen's upgrade, the storages' unit training, a job's start.
public enum StructureWork { Upgrade = (int)StructureJobType.RaceSkillUpgrade }
public enum StructureOrderKind { Create = (int)StructureJobState.Start }
public static class PacketUnanimous { public enum StructureJobUpdate { Create = (int)StructureJobType.UnitTrain } }

// Cash flags of a job request (CashUseFlag).
public enum CashFlag { None = (int)CashUseFlag.FlagNone }
public enum ResultStatusCode { SUCCESS = (int)CashUseFlag.FlagNone }
public enum IncreaseResultStatusCode { RAPID = (int)CashUseFlag.FlagLackMoney }
public static class PurchaseHandler { public enum CashUseSendFlag { NOT = (int)CashUseFlag.FlagNone, Force = (int)CashUseFlag.Force } }
/// <summary>The worker count GetNeedCashAmountTime takes by default: the time alone is priced.</summary>
public enum TimeUnitType { SEC = 1 }

// Contents options (GameOption.GetContentsOption's index), beside the server's ContentsOption* kinds.
public static class ContentsOptKind
{
    public const int GuildWarMinSize = (int)ContentsOptionGuildWarKind.MinMember;
    public const int GuildWarMinSizeEx = (int)ContentsOptionGuildWarKind.ScaleMultiple;
    public const int GuildWarNeedMedal = (int)ContentsOptionGuildWarKind.ApplyNeedMedal;
}
public static class EOption { public const int GameOption5 = (int)ContentsOptionBattle2Kind.PvPReWardCoolTime; }
public static class GameOptionMgr
{
    /// <summary>Hero request options after the server's (ContentsOptionHeroRequestKind ends at 345).</summary>
    public enum ContentsValueType { MinimumHeroLevel = 346, AddHeroLevel = 347, MaximumRequestBonusRatio = 348 }
}
public static class SharedDefine
{
    /// <summary>The switches of guild war, guild raid and the 4 vs 4 battle (1: on).</summary>
    public enum CONTENTS_KEY_TYPE : uint { PLAYWAR = (uint)ContentsOptionGuildWarKind.Activate, RAID = (uint)ContentsOptionGuildRaidKind.Activate, USE_4VS4 = 390 }
}

// Pc buffs: kind and property arguments of PcBuffMgr.GetAffectPcBuffValue.
public enum CalcType { Plus = (int)PcBuffObjectStatKind.Damage, Minus = (int)PcBuffCostReduceProperty.Unit }
public enum BasicKind { Attack = (int)PcBuffObjectStatProperty.All }
public enum BuildingType { Basic = (int)PcBuffObjectStatProperty.All }
public enum BattleGlobalBuffType { MaxMana = 0 }
public enum BeforeBattleBuffType { MaxMana = (int)PcBuffObjectStatKind.Mana }
public enum RelicsLogicType { None = (int)PcBuffObjectStatProperty.All }
public static class BattleOccupationResourceManagement { public const byte g_PcBuffTargetKind = 0; }
public enum BuffFromType { BuffItem = (int)PcBuffFromType.Max }
public static class PCBuffInfo { public enum EBuff { NoScout = (int)PcBuffType.NoScout, Shield = (int)PcBuffType.Shield } }

// Analytics indicator kinds (IndicatorMgr.SendIndicator's kind under its IndicatorType).
public enum IndicatorBase { BuildingLevelUp, UnitTraining, ImproveTroops, ImproveSkill }
public enum GuildIndicatorType { BuffAdd }
public static class EventMap
{
    public enum EFunnel { LOGIN, FIRST_BATTLE_END__DROP_30_Unit, VS_FIRST_WIN__TUTORIAL_OK, FIRST_BATTLE_DEFENCE_END__TUTORIAL_OK, EVENT_DEFENCE_WIN__TUTORIAL_OK }
}

// Battles.
public enum BattleResult { Win = (int)BattleResultType.WIN }
public enum BattlePVPState { AttackSuccess = (int)BattleOccupationState.Occupation }
public enum BattleSingleRaidStateType { PENDING = (int)BattleSingleRaidState.Open, MAX = (int)BattleSingleRaidState.Clear }
public enum BattleOccupationResource { Item = 1 }
public enum BattleLogType { Guild = (int)ServerType.Game }
public enum GroupType { HALL = 1 }
public static class ArmyData { public const int MAX_ATTACK_MANAGE_SLOT = GlobalValue.s_Max_Battle_UnitSlot; }
public enum AchieveStep { Complete = (int)GlobalValue.s_Max_Achieve_step }

// Money and rewards.
public enum GuildRaidResourceType { Max = (int)MoneyType.Max }
public enum GuildWarResourceType { Max = (int)MoneyType.Max }
public enum eGuildRaidRewarResourceType { MAX = (int)MoneyType.Max }
public enum GuildRaidRuneType { Max = (int)RuneType.Max }
public enum IconResourceSubKind { Money_Count = (int)MoneyType.Max, Rune_Count = (int)RuneType.Max }
public static class BenefitDefine
{
    public enum BENEFIT_MoneyType { Max = (int)MoneyType.Max }
    public enum BENEFIT_RuneColorType { Max = (int)RuneType.Max }
}
public enum ResourceFieldType { RUNE = (int)ResourceType.Rune }

// Cash shop: category and product types of the cash shop list, and the sell flags of its items.
public enum CashCategoryType { Crystal, Item, LuckyCrystal, SPECIAL_PACKAGE }
public enum CashShopProductType { Server }
public enum CashShopProductKind { Normal }
public enum OnOffType { OFF, ON }
public static class MstCashShop { public enum SellFlag { Event = (int)CashShopSellFlag.Event, Hot = (int)CashShopSellFlag.Hot, Gift = (int)CashShopSellFlag.CanGift } }
/// <summary>Bits of a shop table row's Option.</summary>
public enum BitFlag { NotBuy = 0x01 }

// Objects and structures (TableObject Type and Kind).
public enum CommonKind { Hero = (int)ObjectType.Creature }
/// <summary>Object kinds the screens filter by; AncientTowerLab: what the lab makes, the ancient towers.</summary>
public enum ObjectKind { AncientTowerLab = (int)StructureKind.AncientTower, SkillTower = (int)StructureKind.RaceSkill, Defenser = (int)CreatureKind.Hero }
public enum AOEObjectKind { PC_HEADQUARTERS = (int)StructureKind.Hall, PC_OGRE_FORTRESS = 200 }
public static class ObjectTable { public enum ERace { Air = 2 } }
public static class DistributedData
{
    public enum StructureKind { Tent = (int)global::StructureKind.Camp }
    public enum StructureType { Static = (int)global::StructureType.Object }
    public enum StaticStructureKind { Colosseum = 201 }
}

// Guild, chat, heroes and races.
public static class Protocol
{
    public enum GuildGrade { GRADE_COMMON = (int)GuildMemberGrade.GRADE_COMMON, GRADE_ELDER = (int)GuildMemberGrade.GRADE_ELDER }
    /// <summary>Bits of a guild member's _State.</summary>
    public enum GuildState { ONLINE = 0x01 }
}
public enum GuildRank { Border = (int)IconGuildEmblemKind.Border, Background = (int)IconGuildEmblemKind.Background, Sigil = (int)IconGuildEmblemKind.Sigil, Max }
public enum ServerChatType { Guild_Donate = (int)ChatGuildKind.UnitReq, Guild_Request_Uc = (int)ChatGuildKind.WorkerReq }
public enum RequestState { Started = (int)HeroRequestState.Processing }
public enum Race { ELF = (int)RaceType.Elf, UNEAD = (int)RaceType.Undead }
/// <summary>The exp icon of an occupation's structure, shown at the default priority.</summary>
public static class OccupationIconType { public const int Exp = 0; }
/// <summary>The free box info asked for at login: the count of free boxes.</summary>
public enum FreeBoxInfoType { FREE_BOX_INFO_COUNT }

public static class KindPropertyHelper
{
    /// <summary>The property of a storage of every money: the bit 1 &lt;&lt; MoneyType of each, as the production buildings have theirs.</summary>
    public static uint CreateStorageKindPropertyForRss()
    {
        uint property = 0;
        for (int i = 0; i < (int)MoneyType.Max; ++i)
        {
            property |= 1u << i;
        }
        return property;
    }
}
