// The host's part: what the Unity player does. Filled in by part E.
public static class Program
{
    public static int Main(string[] args) => 0;
}
