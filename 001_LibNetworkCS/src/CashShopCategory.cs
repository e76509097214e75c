/// <summary>
/// Describes one cash-shop category with a TID, order, type and name. Clear is private and runs
/// only from the constructor, so an existing instance can be refilled only through CopyMember.
/// </summary>
public class CashShopCategory
{
        
    public uint _TID;
    public byte _Order;
    public byte _Type;
    public string _Name;

    public CashShopCategory()
    {
        Clear();
    }

    private void Clear()
    {
        _TID = 0;
        _Order = 0;
        _Type = 0;
        _Name = string.Empty;
    }

    public void CopyMember(CashShopCategory o)
    {
        _TID = o._TID;
        _Order = o._Order;
        _Type = o._Type;
        _Name = o._Name;
    }
};
