/*
 * Holds a coupon's use type and code. A cleared coupon has the Gift type and an empty code, and
 * CopyMember copies both fields.
 */
namespace LibNetworkCS
{
	namespace GameObject
	{
		// 쿠폰 정보 
		public class CouponInfo
		{
			public byte _Type;		// ClientDefine.eCouponUse
			public string _Code;

			public CouponInfo()
			{
				Clear();
			}

			public void Clear()
			{
				_Type = (byte)ClientDefine.eCouponUse.Gift;
				_Code = string.Empty;
			}

			public void CopyMember(CouponInfo o)
			{
				_Type = o._Type;
				_Code = o._Code;
			}
		}
	}
}
