/*
 * Fills a grid cell with a resource icon sprite and an amount label, both found as children named
 * "Icon" and "Amount". Each Init picks the icon kind and then the value, so the stored kind
 * decides how SetValue(ulong) formats the number.
 */
using UnityEngine;


public class GridFrameResource : GridFrameBase
{
	protected IconResourceKind m_eKind;
	protected UISprite m_Icon = null;
	protected UILabel m_Amount = null;


	public GridFrameResource(GameObject root, Transform parent) : base(root, parent)
	{
		Transform icon = m_tr.Find("Icon");
		if (null != icon)
		{
			m_Icon = icon.GetComponent<UISprite>();
		}

		Transform amount = m_tr.Find("Amount");
		if (null != amount)
		{
			m_Amount = amount.GetComponent<UILabel>();
		}

		// If either child is missing, this only shows an error message box, and the object is
		// still built.
		if ( (null == m_Icon) || (null == m_Amount) )
		{
			GameMgr.Message.SimpleMsgBox("오류", "GridFrameResource는 Icon(UISprite), Amount(UILabel) 들을 필요로 합니다.",
									new object[0]);
		}
	}


	public void Init(ShopProductType eType, int kind, ulong amount, Color color, bool isMoney = true, bool needMoney = false)
	{
		// Any product type not listed in the switch falls back to the Gold icon, and kind is
		// passed on as the icon index.
		IconResourceKind eKind = IconResourceKind.Gold;
		switch (eType)
		{
			case ShopProductType.Gem:
				eKind = IconResourceKind.GemPC;
				break;
			case ShopProductType.Rune:
				eKind = IconResourceKind.RuneFire;
				break;
			case ShopProductType.BattleStone:
				eKind = IconResourceKind.BattleStone;
				break;
			case ShopProductType.Exp:
				eKind = IconResourceKind.Exp;
				break;
		}
		SetIcon(eKind, kind);
		SetValue(amount, color);
	}


	public void Init(IconResourceKind eKind, ulong amount, Color color, int index = 0)
	{
		SetIcon(eKind, index);
		SetValue(amount, color);
	}


	public void SetIcon(IconResourceKind eKind, int index = 0)
	{			
		// Stored because SetValue(ulong) reads it, so SetIcon must run before that overload.
		m_eKind = eKind;
		GameMgr.Icon.SetIcon(m_Icon, eKind, index);
		// Resets any earlier tint to white, so the sprite's own colours show.
		m_Icon.color = Color.white;
	}


	public void SetValue(string amount, Color color)
	{
		m_Amount.text = amount;
		m_Amount.color = color;
	}


	public void SetValue(ulong amount, Color color)
	{
		// For AffectTime the amount is shown as a time string, after a cast to int. Every other
		// kind gets a comma-grouped number.
		if (m_eKind == IconResourceKind.AffectTime)
		{
			m_Amount.text = UIMgr.MakeTimeString((int)amount, 4, false, true);
		}
		else
		{
			m_Amount.text = UIMgr.MakeCommaNum(amount);
		}
		m_Amount.color = color;
	}
}
