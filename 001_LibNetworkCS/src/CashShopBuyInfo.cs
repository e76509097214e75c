/// <summary>
/// Holds the fields of one cash-shop purchase: version, category, Tid, OS type, ID and receipt. The
/// constructor calls Clear so both strings start empty rather than null, and CopyMember copies
/// every field.
/// </summary>
public class CashShopBuyInfo
{
    public uint _Version;
    public byte _Category;
    public byte _Tid;
    public byte _OSType;
    public string _ID; 
    public string _Receipt;
        
    public CashShopBuyInfo()
    {
        Clear();
    }

    public void Clear()
    {
        _Tid = 0;
        _OSType = 0;
        _ID = string.Empty;
        _Receipt = string.Empty;
        _Version = 0;
        _Category = 0;
    }

    public void CopyMember(CashShopBuyInfo o)
    {
        _Version = o._Version;
        _Category = o._Category;
        _Tid = o._Tid;
        _OSType = o._OSType;
        _ID = o._ID;
        _Receipt = o._Receipt;
    }
};
