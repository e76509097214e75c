/*
 * Describes a shop product: a template ID, buy and sale flags, what is given as a type, kind and
 * value, and what is paid as another type, kind and value. Clear sets the flags false and the
 * numbers 0; CopyMember copies all nine fields.
 */
using System;

public class ProductInfo
{
	public UInt32	_uTid;
	public bool	_bBuy;
	public bool	_bSale;
	public byte	_uProductType;
	public UInt32	_uProductKind;
	public UInt32	_uProductValue;
	public byte	_uPayType;
	public UInt32	_uPayKind;
	public UInt32	_uPayValue;

	public ProductInfo()
	{
		Clear();
	}

	public void Clear()
	{
		_uTid = (UInt32)(0);
		_bBuy = (bool)(false);
		_bSale = (bool)(false);
		_uProductType = (byte)(0);
		_uProductKind = (UInt32)(0);
		_uProductValue = (UInt32)(0);
		_uPayType = (byte)(0);
		_uPayKind = (UInt32)(0);
		_uPayValue = (UInt32)(0);
	}

	public void CopyMember( ProductInfo o )
	{
		_uTid = o._uTid;
		_bBuy = o._bBuy;
		_bSale = o._bSale;
		_uProductType = o._uProductType;
		_uProductKind = o._uProductKind;
		_uProductValue = o._uProductValue;
		_uPayType = o._uPayType;
		_uPayKind = o._uPayKind;
		_uPayValue = o._uPayValue;
	}

}
