// The start: plays the Unity player's part on the stand-in engine. It boots the first scene, then turns
// each line of standard input into the player's input and prints what the game logs.
using System;

public static class Program
{
    public static void Main()
    {
        Commands.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Execute(line))
        {
        }
    }
}
