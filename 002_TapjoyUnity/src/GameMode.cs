// Which part of the game runs: the game itself, the sample scene or the character tool.
public enum GameMode
{
    Game = 0,
    Sample,
    ToolCharacter,
}
