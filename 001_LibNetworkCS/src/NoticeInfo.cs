/// <summary>
/// Holds a notice's type byte and its sender, title and body strings; Clear sets 0 and empty
/// strings, and CopyMember copies all four.
/// </summary>
public class NoticeInfo
{
	public byte	_Type;
	public string	_Sender;
	public string	_Titie;
	public string	_Context;

	public NoticeInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Type = (byte)(0);
		_Sender = string.Empty;
		_Titie = string.Empty;
		_Context = string.Empty;
	}

	public void CopyMember( NoticeInfo o )
	{
		_Type = o._Type;
		_Sender = o._Sender;
		_Titie = o._Titie;
		_Context = o._Context;
	}

}
