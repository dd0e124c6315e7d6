/*
 * Starts the game as the engine would load its scene, then plays it from commands on standard input,
 * one a line, each answered with a line of state (see README.md).
 */
using System;

public static class Program
{
    public static void Main()
    {
        var scene = GameScene.Build();
        Console.WriteLine(scene.State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(scene.Execute(line));
            }
            catch (Exception e)
            {
                // As the engine does, a script's exception is logged and the game goes on.
                Console.WriteLine(e);
            }
        }
    }
}
