
public enum MailType : byte
{
    /// <summary>
    /// Each type carries its own storage limit in the trailing notes, so types are not
    /// interchangeable.
    /// </summary>
    Normal				= 0,	// 일반우편		-> 10개 보관.
    Notice				= 1,	// 공지사항 알림 -> 50개 보관.
    GM					= Notice,
    SYSTEM				= Notice,
    Sent				= 2,	// 우편보냄		-> 10개 보관.
    CashShop			= 3,	// 캐쉬구메		-> 15개 보관.
    SHOP				= CashShop,
    CashShopPackage		= 4,    // 캐쉬패키지 상품 구매 -> 15개 보관.
    SHOPPACKAGE			= CashShopPackage,
    Coupon				= 5,	// 쿠폰 이벤트		-> 15개 보관. - 유저가 보낸다.
    COUPON				= Coupon,

    Event				= 6,	// 보상이벤트		-> 무한 기간(정해진 이벤트 종료기간동안만 유효) 보통 기간제한이 있어서 25개 정도 보관
    EVENT				= Event,
    CrossPromotion		= 7,	// 보상이벤트		-> 무한 기간(정해진 이벤트 종료기간동안만 유효) 보통 기간제한이 있어서 25개 정도 보관
    CROSSPROMOTION		= CrossPromotion,
    Attendance			= 8,	// 출석보상			-> 최대 32개 무한대로 보낼 수 있다.
    ATTENDANCE			= Attendance,
	
    /// <summary>
    /// Max is the count of mail types (9), not a real type.
    /// </summary>
    Max					= 9,
}
