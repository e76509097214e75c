/// <summary>
/// Max is 3, while TimeShop (4) and LevelUpPackage (5) lie past it, outside any range bounded by
/// Max.
/// </summary>
public enum ShopType : byte
{
    Cash,
    Rune,
    BattleStone,
    Max,
    TimeShop = 4,
    LevelUpPackage = 5,
}
