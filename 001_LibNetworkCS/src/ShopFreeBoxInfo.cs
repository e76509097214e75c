public class ShopFreeBoxInfo
{
	public uint _RemainInitTime; // 서버에서 초기화 될때까지 남은 시간
	public uint _RemainPickedUpTime; // 다시 수령할수 있을 때 까지 남은 시간 (수령 가능하면 0)

	public uint _PickedUpCount; //현재 수령횟수

	/// <summary>
	/// Constructor is private, so instances can only be made inside this class.
	/// </summary>
	private ShopFreeBoxInfo()
	{
		Clear();
	}

	private void Clear()
	{
		_RemainInitTime = 0;
		_RemainPickedUpTime = 0;
		_PickedUpCount = 0;
	}

	private void CopyMember(ShopFreeBoxInfo o)
	{
		_RemainInitTime = o._RemainInitTime;
		_RemainPickedUpTime = o._RemainPickedUpTime;
		_PickedUpCount = o._PickedUpCount;
	}
};
