// The start: loads the Menu scene as Unity would, then reads one command a line from standard input and prints
// what changed on screen after each. End of input quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Console.Write(Scenes.Run("load Menu"));
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.Write(Scenes.Run(line));
        }
    }
}
