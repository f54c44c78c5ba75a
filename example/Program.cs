// The host's part: the program's start. Reads commands from standard input, one a line, and answers each on
// standard output; end of input or "quit" ends the game as Application.Quit does.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Game.Boot();
        string line;
        while (!PlayerLoop.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Game.Do(line));
            if (PlayerLoop.hasQuit)
                Console.WriteLine("the game has quit");
        }
        PlayerLoop.Quit();
    }
}
