/// <summary>
/// Pairs an integer value with a text string; Clear sets 0 and empty, and CopyMember copies both.
/// </summary>
public class MailExtraInfo
{
	public int		_Value;
	public string	_Text;

	public MailExtraInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Value	= (int)(0);
		_Text	= string.Empty;
	}

	public void CopyMember(MailExtraInfo o)
	{
		_Value = o._Value;
		_Text = o._Text;
	}
}
