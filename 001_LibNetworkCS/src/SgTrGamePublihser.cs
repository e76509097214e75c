/// <summary>
/// Publisher group codes. The base 6400 is TrGameStart (6000) plus TrGamePublisher (4) times
/// TrStep.
/// </summary>
public enum SgTrGamePublihser : ushort
{
    /// <summary>
    /// 로그인 요청
    /// </summary>
    eSgTrGamePublisherLoginBoo = 6400,
    /// <summary>
    /// Implicitly 6401. Its position fixes the value of every later member.
    /// </summary>
    eSgTrGamePublisherPcCreateBoo,
    /// <summary>
    /// 주문접수 완료후 컨텐츠 TR
    /// </summary>
    eSgTrGamePublisherOrderReceiptBoo,
    /// <summary>
    /// One past the last code (6403). It must stay below 6500, where SgTrGamePc starts.
    /// </summary>
    eSgTrGamePublisherMax
}
