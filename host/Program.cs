using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the main menu, or the scene named by the first argument, and runs the typed commands
/// until the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "MainMenu");
        EngineHost.RunFrame(Commands.FrameLength);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Commands.Run(line));
        }
    }
}
