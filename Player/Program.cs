// The host's part: what the Unity player does. Loads the first scene and runs frames; the game's log goes to the console.
// Settings: --server HOST:PORT (or GAME_SERVER); without one the game server stand-in starts in-process on a free
// loopback port (GAME_SERVER_DATA keeps its accounts in a file between runs). --until-village stops once the village (ProcGame) is entered; --seconds N stops after N seconds.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        double seconds = double.PositiveInfinity;
        bool untilVillage = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--server": server = args[++i]; break;
                case "--seconds": seconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                case "--until-village": untilVillage = true; break;
                default:
                    Console.Error.WriteLine("usage: Player [--server HOST:PORT] [--seconds N] [--until-village]");
                    return 2;
            }
        }

        GamePlayer player = GamePlayer.Start(server);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; player.QuitRequested = true; };
        bool reached = player.Run(() => player.QuitRequested || (untilVillage && player.InVillage), seconds);
        if (untilVillage) Console.WriteLine(reached ? "[player] village entered" : "[player] stopped before the village");
        player.Quit();
        return untilVillage && !reached ? 1 : 0;
    }
}
