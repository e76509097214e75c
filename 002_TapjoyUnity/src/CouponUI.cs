/*
 * Runs the "UICoupon" popup, which sends the entered coupon code to the server and then closes.
 */
using UnityEngine;

public class CouponUI : WrapUIBase
{
    public CouponUI() 
	{}

	#region Unity
	private void Awake()
	{
        Init("UICoupon");
	}
	#endregion Unity

	#region Callback
	public void Callback_Close()
	{
		Close();
	}
    public void Callback_ConfirmBtnClicked(UILabel label)
    {
        CouponInfo cInfo = new CouponInfo();
        // The label text is sent exactly as typed, with no check for empty input.
        cInfo._Code = label.text;
        cInfo._Type = (byte)0;

        GameMgr.Network.SendServiceCouponUse((byte)2, cInfo);

        Close();
    }
	#endregion Callback
}
