using System;

/// <summary>
/// Starts the game as the engine would: loads scene 0, runs frames and reads the player's commands
/// from standard input, one a line, until quit or the end of input, and then writes the settings
/// to disk as the engine does when a game quits.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Commands.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            Console.Write(Commands.Execute(line));
        }
        Commands.Quit();
    }
}
