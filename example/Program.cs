// Starts the game on the engine stand-in and reads one command a line from standard input until its
// end or Application.Quit. The argument, if given, is the folder for the game's storage.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
    }
}
