using System;
using UnityEngine;

/// <summary>
/// The example: starts the game at "1. Main Menu" and runs the commands read from standard input,
/// one a line ("#" starts a comment); the end of the input quits. See README.md for the commands.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Boot();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Game.Run(line))
                return;
        }
        Host.Quit();
    }
}
