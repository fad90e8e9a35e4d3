// The start. Unity starts the game by loading its first scene, whose object carries ClientMain;
// this console program does the Unity player's part and no more: it creates that object and runs
// the engine stand-in's player loop for the number of frames given (or until Application.Quit).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 60;
        Type clientMain = System.Reflection.Assembly.Load("Game").GetType("ClientMain");
        if (clientMain == null)
        {
            Console.WriteLine("ClientMain is not in the build yet: nothing to start.");
            return 0;
        }
        string root = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        PlayerLoop.SetFolders(Path.Combine(root, "Data"), Path.Combine(root, "Persistent"), Path.Combine(root, "StreamingAssets"));
        new GameObject("ClientMain").AddComponent(clientMain);
        int frame = 0;
        for (; frame < frames && !PlayerLoop.QuitRequested; frame++)
            PlayerLoop.RunFrame();
        PlayerLoop.Quit();
        Console.WriteLine("Ran " + frame + " frames.");
        return 0;
    }
}
