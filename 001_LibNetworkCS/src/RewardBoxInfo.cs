/// <summary>
/// Pairs a box type byte with a RewardInfo kept for the box's lifetime and reset or filled in
/// place.
/// </summary>
public class RewardBoxInfo
{
	public byte		_Type;
	public	RewardInfo _Reward = new RewardInfo();

	public RewardBoxInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_Type = (byte)(0);
		_Reward.Clear();
	}

	public void CopyMember(RewardBoxInfo o)
	{
		_Type = o._Type;
		_Reward.CopyMember( o._Reward );
	}
}
