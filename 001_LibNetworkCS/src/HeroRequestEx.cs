/// <summary>
/// Adds a HeroRequestReward to HeroRequest; Clear and CopyMember run the base versions first, then
/// act on the reward in place.
/// </summary>
public class HeroRequestEx : HeroRequest
{
	public HeroRequestReward _Reward = new HeroRequestReward();

    public HeroRequestEx()
    {
        Clear();
    }

    new public void Clear()
    {
        base.Clear();
        _Reward.Clear();
    }
    public void CopyMember(HeroRequestEx o)
    {
		base.CopyMember( o );
		_Reward.CopyMember( o._Reward );
    }
}
