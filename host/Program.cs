// The start. This console program does the Unity player's part and no more: it installs the app from
// the repo's player/ folder when PlayerData is empty (Install.cs), starts the game's server stand-in
// in the same process, loads the first scene ("Main", whose GlobalRoot carries ClientMain) and runs
// the engine stand-in's player loop at the pace of the clock, taking touches from a touch file
// (Touches.cs) between frames.
//   dotnet run --project host -- <frames> [touch file]
// The run ends after <frames> frames, after the touch file's last command, or at Application.Quit.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public static class Program
{
    private static readonly Stopwatch s_clock = new Stopwatch();
    private static double s_lastFrame;
    private static int s_frame;
    private static int s_frames;
    private static FirstRunLog s_firstRun;

    public static int Main(string[] args)
    {
        s_frames = args.Length > 0 ? int.Parse(args[0]) : 60;
        Touches touches = null;
        if (args.Length > 1)
        {
            if (!File.Exists(args[1]))
            {
                Console.WriteLine("Touch file " + args[1] + " not found: running without touches.");
            }
            else
            {
                touches = new Touches(args[1]);
            }
        }
        string player = Installer.FindPlayerFolder();
        if (player == null)
        {
            Console.WriteLine("No player/ folder (with StreamingAssets) above " + Directory.GetCurrentDirectory() + " or " + AppContext.BaseDirectory + ": nothing to start.");
            return 1;
        }
        string root = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
        if (!Installer.IsInstalled(root))
        {
            Installer.Install(player, root);
        }
        PlayerLoop.SetFolders(Path.Combine(root, "Data"), Path.Combine(root, "Persistent"), Path.Combine(root, "StreamingAssets"));
        s_firstRun = new FirstRunLog(Application.persistentDataPath);

        GameServer.Server server;
        try
        {
            server = GameServer.Server.Start(player, root);
        }
        catch (System.Net.HttpListenerException e)
        {
            Console.WriteLine("The server stand-in cannot listen on the address " + Path.Combine(root, "StreamingAssets", "ServerManager.xml") + " names (" + e.Message + "): give serverURL another port there.");
            return 1;
        }
        try
        {
            PlayerLoop.LoadFirstScene("Main");
            s_clock.Restart();
            s_lastFrame = 0;
            s_frame = 0;
            if (touches == null)
            {
                while (RunFrame())
                {
                }
            }
            else
            {
                while (!touches.Done && CanRun())
                {
                    touches.RunNext(RunFrame);
                }
                if (!touches.Done)
                {
                    Console.WriteLine("The frame limit came before the touch file's end: " + touches.Left + " command(s) not run.");
                }
            }
            PlayerLoop.Quit();
        }
        finally
        {
            server.Stop();
        }
        Console.WriteLine("Ran " + s_frame + " frames.");
        return 0;
    }

    private static bool CanRun()
    {
        return s_frame < s_frames && !PlayerLoop.QuitRequested;
    }

    // One frame, stepped by the real time since the last one (capped like Unity's maximumDeltaTime),
    // then a sleep to the target frame rate. False when no frame may run any more.
    private static bool RunFrame()
    {
        if (!CanRun())
        {
            return false;
        }
        double start = s_clock.Elapsed.TotalSeconds;
        PlayerLoop.FrameStep = (float)Math.Min(Math.Max(start - s_lastFrame, 0.001), Time.maximumDeltaTime);
        s_lastFrame = start;
        PlayerLoop.RunFrame();
        s_frame++;
        s_firstRun.Check();
        int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
        double rest = start + 1.0 / rate - s_clock.Elapsed.TotalSeconds;
        if (rest > 0)
        {
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
        return true;
    }

    // Tells once when the game's first-run code has copied the tables and unpacked the bundle zips
    // into the persistent folder (it writes its version files last).
    private sealed class FirstRunLog
    {
        private readonly string m_persistent;
        private bool m_tables;
        private bool m_bundles;

        public FirstRunLog(string persistent)
        {
            m_persistent = persistent;
        }

        public void Check()
        {
            if (!m_tables && File.Exists(Path.Combine(m_persistent, "configinfos.json")))
            {
                m_tables = true;
                Console.WriteLine("First run: the game copied " + Directory.GetFiles(m_persistent, "*.txt").Length + " tables into " + m_persistent);
            }
            if (!m_bundles && File.Exists(Path.Combine(m_persistent, "AssetBundleInfos.json")))
            {
                m_bundles = true;
                Console.WriteLine("First run: the game unpacked the bundle zips into " + m_persistent + " (" + ZipManager.ZipNumber + " files)");
            }
        }
    }
}
