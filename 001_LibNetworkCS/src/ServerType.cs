public enum ServerType : int
{
    Common   = 1,
    Game     = 2,
    Login    = 3,
    Battle	 = 4,
    Starter = 5,

    // The game scripts name the one game server session by these ids; each is that session.
    SERVER_GAME = Game,
    GAME = Game,
    GameServer = Game,
    Zone = Game,
    ZONE_SVR = Game,
    CENTER = Game,
    Community = Game,
    GLOBAL_MIDDLE = Game,
    GUILD = Game,
    Impact = Game,
    Lobby = Game,
    Log = Game,
    Platform = Game,
    Town = Game,
    World = Game,
    Auth = Game,
    MAX = Game,
}
