public class ShopSlotInfo
{
	public uint _Tid; // Tid		
	public string _Name; // Slot 이름		
	public byte _ProductType; // 상품 타입	(0 : 캐릭터 소환, 1:아이템, 2:Slot 아이템)	
	public uint _ProductKind; // 상품 종류		
	public uint _ProductValue; // 상품 수량		
	public byte _PayType; // 가격 타입	(0 : UEP, 1 : Gold)	
	public uint _PayKind; // 가격 종류		
	public uint _PayValue; // 가격 수량		
	public uint _uBuyCount; // 구매 현재 횟수		
	public uint _uBuyMax; // 구매 최대 횟수

	public ShopSlotInfo()
	{
		Clear();
	}

	/// <summary>
	/// Name resets to an empty string, not null, so readers need no null check.
	/// </summary>
	public void Clear()
	{
		_Tid = 0;
		_Name = string.Empty;
		_ProductType = 0;
		_ProductKind = 0;
		_ProductValue = 0;
		_PayType = 0;
		_PayKind = 0;
		_PayValue = 0;
		_uBuyCount = 0;
		_uBuyMax = 0;
	}

	/// <summary>
	/// Copies field by field so this object keeps its identity while taking the other slot's
	/// values.
	/// </summary>
	public void CopyMember(ShopSlotInfo o)
	{
		_Tid = o._Tid;
		_Name = o._Name;
		_ProductType = o._ProductType;
		_ProductKind = o._ProductKind;
		_ProductValue = o._ProductValue;
		_PayType = o._PayType;
		_PayKind = o._PayKind;
		_PayValue = o._PayValue;
		_uBuyCount = o._uBuyCount;
		_uBuyMax = o._uBuyMax;
	}

};
