
/// <summary>
/// Publisher codes 0 to 2 with Max 3. The aliases after Max reuse 2, no member has the value 4, and
/// the remaining members run from 5 to 8, above Max.
/// </summary>
public enum PublisherType : byte
{
    JaldaVex       = 0,
    PUBLISHER_JALDAVEX = JaldaVex,
    QualaVan       = 1,
    KakaoTalk       = 2,
    KAKAO           = KakaoTalk,

    Max             = 3,
    Stove           = KakaoTalk,
    STOVE           = Stove,
    PUBLISHER_STOVE = Stove,
    STOVE_All       = Stove,
    Google_All      = 5,
    GUEST           = 6,
    Basic           = 7,
    PUBLISHER_NONE  = 8,
}
