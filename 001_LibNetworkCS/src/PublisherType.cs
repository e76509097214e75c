
public enum PublisherType : byte
{
    JaldaVex       = 0,
    QualaVan       = 1,
    KakaoTalk       = 2,

    /// <summary>
    /// Max is the count of publishers (3), not a real publisher.
    /// </summary>
    Max             = 3,
}
