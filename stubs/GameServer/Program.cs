// Stand-in of the game server. Filled in by part E.
public static class Program
{
    public static int Main(string[] args) => 0;
}
