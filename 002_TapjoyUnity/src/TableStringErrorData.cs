/// <summary>
/// Plain record of one error-string row, with key, text and byte fields.
/// </summary>
public class TableStringErrorData
{
    public string Key;
	public string Comment;
	public byte Type;
	public byte OnOK;
	public string TitleKey;
	public string Message;

}
