/*
 * Holds one mail's number, type, deletion countdown, expired flag, sender, body and a GiftInfo
 * that Clear and CopyMember reset or fill in place.
 */
using System;

public class MailInfo
{
	public UInt32				_MailNo;
	public byte					_Type;
	public UInt32				_DeleteRemainTime;
	public byte					_IsExpiredMail;
	public string				_Sender;
	public string				_Context;
	public GiftInfo				_GiftInfo = new GiftInfo();

	public MailInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_MailNo = (UInt32)(0);
		_Type = (byte)(0);
		_DeleteRemainTime = (UInt32)(0);
		// Clears to 1, not 0.
		_IsExpiredMail = (byte)(1);
		_Sender = string.Empty;
		_Context = string.Empty;
		_GiftInfo.Clear();
	}

	public void CopyMember( MailInfo o )
	{
		_MailNo = o._MailNo;
		_Type = o._Type;
		_DeleteRemainTime = o._DeleteRemainTime;
		_IsExpiredMail = o._IsExpiredMail;
		_Sender = o._Sender;
		_Context = o._Context;
		_GiftInfo.CopyMember( o._GiftInfo );
	}
}
