// Constants of the battle result and the structure state.
public static class GameDefine
{
    /// <summary>Gold, wood and stone.</summary>
    public const int BATTLE_RESULT_MONEY_ICON_CNT = 3;
    /// <summary>The five runes (or five ancient items).</summary>
    public const int BATTLE_RESULT_ITEM_ICON_CNT = 5;
    /// <summary>Structure state flag of a finished structure (no flag set).</summary>
    public const byte STATE_COMPLETED = 0;

    public enum Command_GuildWarTowerUnitSupport
    {
        Cnt = 5,
    }
}
