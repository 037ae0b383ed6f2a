// The start of the game: boots the Splash scene and reads the player's commands, one a line.
using System;

public static class Program
{
    public static int Main()
    {
        Player.Boot();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (!Player.Execute(line, Console.Out))
                return 0;
        }
        Player.Execute("quit", Console.Out);
        return 0;
    }
}
