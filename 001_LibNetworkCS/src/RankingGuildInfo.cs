/// <summary>
/// Holds a guild's ranking entry: a GuildInfo reset and filled in place, a level, a member count
/// and cap, and a ranking value.
/// </summary>
public class RankingGuildInfo
{
	public GuildInfo	_Guild = new GuildInfo();

	public byte			_Lv;
	public byte			_MemberCnt;		
	public byte			_MemberMaxCnt;	
	public int			_Value;			

	public RankingGuildInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Guild.Clear();
		_Lv	= (byte)(0);
		_MemberCnt	= (byte)(0);
		_MemberMaxCnt	= (byte)(0);
		_Value	= (int)(0);
	}

	public void CopyMember(RankingGuildInfo o)
	{
		_Guild.CopyMember(o._Guild);
		_Lv = o._Lv;
		_MemberCnt = o._MemberCnt;
		_MemberMaxCnt = o._MemberMaxCnt;
		_Value = o._Value;
	}
}
