// Keys of the locally reserved notices; a notice kind is the push kind it is reserved as.
public static class PlayerPrefKeys
{
    public enum ENoticeType
    {
        Build = (int)NotificationMgr.PushNormalKind.BuildStructure,
        Upprade = (int)NotificationMgr.PushNormalKind.UpgradeStructure,
        FreeBox = (int)NotificationMgr.PushNormalKind.FreeBox,
    }
}
