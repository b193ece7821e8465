using System;

/// <summary>
/// The start: does the host's part for the game's scripts.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("The player has no scenes yet.");
        return 0;
    }
}
