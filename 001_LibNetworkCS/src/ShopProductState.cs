/// <summary>
/// Numbering starts at 1, so a zero byte matches neither Buy nor Sale.
/// </summary>
public enum ShopProductState : byte
{
    ShopProductBuy = 1,
    ShopProductSale = 2
}
