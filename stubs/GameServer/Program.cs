// Stands in for the game server: the console program. Port from the first argument, or GAME_SERVER_PORT, or 27015;
// GAME_SERVER_DATA names a file that keeps the accounts between runs.
using System;
using System.Threading;
using GameServerStandIn;

static class Program
{
    public static int Main(string[] args)
    {
        string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        int port = 27015;
        if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
        {
            Console.Error.WriteLine("usage: GameServer [port]   (0 picks a free port)");
            return 2;
        }
        GameServer.Start(port, Environment.GetEnvironmentVariable("GAME_SERVER_DATA"));
        ManualResetEvent quit = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
        quit.WaitOne();
        GameServer.Default.Stop();
        return 0;
    }
}
