using System;
using UnityEngine;

/// <summary>
/// The start: does what Unity does with the project's two scenes, then runs the frame loop with
/// each line of standard input as one touch.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Scenes.Register();
        Engine.LoadScene("splash");
        Engine.Run(Console.In);
    }
}
