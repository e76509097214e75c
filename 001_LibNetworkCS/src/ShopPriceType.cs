/// <summary>
/// RefreshItemPC shares 0 with Cash, and Gold shares 1 with Money; Max is 5.
/// </summary>
public enum ShopPriceType : byte
{
    Cash,
    RefreshItemPC = Cash,
    Money,
    Gold = Money,
    Rune,
    Trophy,
    BattleStone,
    Max
}
