// The start: runs the game in the console stand-in for the Unity player, one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataPath = Application.persistentDataPath;
        for (int i = 0; i < args.Length; ++i)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataPath = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: Player [--data DIR]   (commands on standard input, see README.md)");
                return 2;
            }
        }
        Player player = new Player(dataPath);
        player.Boot();
        string line;
        while (!player.HasQuit && (line = Console.ReadLine()) != null)
        {
            player.Run(line);
        }
        player.Quit();
        return 0;
    }
}
