// Kinds used with the structure notices, the cash use of structure jobs and the production buffs.
public static class eENUM
{
    /// <summary>The push type a structure notice is reserved as (NotificationMgr.PushType.Normal).</summary>
    public enum NotificationType
    {
        STRUCTURE = (int)NotificationMgr.PushType.Normal,
    }

    /// <summary>The push kind of a structure notice (NotificationMgr.PushNormalKind).</summary>
    public enum NotificationStructureType
    {
        BUILD = (int)NotificationMgr.PushNormalKind.BuildStructure,
        UPGRADE = (int)NotificationMgr.PushNormalKind.UpgradeStructure,
    }

    /// <summary>How a structure job is paid: with money, or with the money held and cash for the rest (CashUseFlag).</summary>
    public enum CashUseType
    {
        STRUCTURE_DEFAULT = 0,
        STRUCTURE_CASH = (int)CashUseFlag.FlagLackMoney,
    }

    public enum StructureStateFlag
    {
        UPGRADE = 1,
    }

    public enum ObjectState
    {
        Addon = 0,
        RequireMoney = 1,
        RefreshUnitt = 2,
    }
}

/// <summary>Number of structure layouts a player keeps (TableStructureLayout rows 1..MAX).</summary>
public enum eStructureLayout
{
    MAX = 3,
}
