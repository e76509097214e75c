// Name under which some structure scripts reach the game's GlobalType (using GlobalType = TableManager.GlobalType).
public static class TableManager
{
    /// <summary>The game's GlobalType: its nested enums and types are reached through this name too.</summary>
    public class GlobalType : global::GlobalType
    {
    }
}
