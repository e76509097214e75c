/*
 * Describes one cash-shop item: its race, text, order, sale flag and purchase limits, product
 * fields, sale window, icon and price. The constructor zeroes every field through a private Clear,
 * so strings start empty rather than null, and CopyMember overwrites every field from another
 * item.
 */
using System.Runtime.InteropServices.ComTypes;

public class CashShopItem
{
    public uint _TID;    
    public byte _Race;   
    public string _Name;
    public string _Desc;
    public byte _Order; 
    public string _ID;
    public byte _SellFlag; 
    public byte _LimitCntType;
    public byte _LimitCnt; 
    public byte _BuyCnt; 
    public byte _ProductType;  
    public uint _ProductKind; 
    public uint _ProductValue;
    /// <summary>
    /// FILETIME is a struct holding a 64-bit time as two 32-bit halves, so these initializers and
    /// the assignments in CopyMember copy the time value instead of sharing an object.
    /// </summary>
    public FILETIME _SalesStartTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
    public FILETIME _SalesEndTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
    public string _Icon;
    public uint _Price;

    public CashShopItem()
    {
        Clear();
    }

    private void Clear()
    {
        _TID = 0;
        _Race = 0;
        _Name = string.Empty;
        _Desc = string.Empty;
        _Order = 0;
        _ID = string.Empty;
        _SellFlag = 0;
        _LimitCntType = 0;
        _LimitCnt = 0;
        _BuyCnt = 0;
        _ProductType = 0;
        _ProductKind = 0;
        _ProductValue = 0;
        // Zeroing both halves gives a time value of 0, the same as a default FILETIME.
        _SalesStartTime.dwLowDateTime = _SalesStartTime.dwHighDateTime = 0;
        _SalesEndTime.dwLowDateTime = _SalesEndTime.dwHighDateTime = 0;
        _Icon = string.Empty;
        _Price = 0;
    }

    public void CopyMember(CashShopItem o)
    {
        _TID = o._TID;
        _Race = o._Race;
        _Name = o._Name;
        _Desc = o._Desc;
        _Order = o._Order;
        _ID = o._ID ;
        _SellFlag = o._SellFlag;
        _LimitCntType = o._LimitCntType;
        _LimitCnt = o._LimitCnt;
        _BuyCnt = o._BuyCnt;
        _ProductType = o._ProductType;
        _ProductKind = o._ProductKind;
        _ProductValue = o._ProductValue;
        _SalesStartTime = o._SalesStartTime;       
        _SalesEndTime = o._SalesEndTime;
        _Icon = o._Icon;  
        _Price = o._Price;
    }
}
