/// <summary>
/// Positional from 0. The first five names share their order and values with ShopPriceType.
/// </summary>
public enum ShopProductType : byte
{
    Cash,
    Money,
    Rune,
    Trophy,
    BattleStone,
    HeroPiece,
    GlobalBuff,
    Worker,
    PcBuffer,
    PcNameChange,
    PcExp,
    GuildMedal,
    ReduceTime,
    Max
}
