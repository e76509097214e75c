public enum ServerType : int
{
    Common   = 1,
    Game     = 2,
    Login    = 3,
    Battle	 = 4,
    Starter = 5,
}
